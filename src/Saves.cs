/*
 * Stores progress in PlayerPrefs and works with OnlineSaves. Each save slot is four prefs keys
 * (name, data, hash and format) built by SaveKey from a slot prefix and an optional auth prefix.
 * SaveProgress serializes and hashes progress, writes the default slot and can hand the text to
 * OnlineSaves for upload; SoftSave only marks an upload as pending for
 * SaveProgressToServerIfNeeded. Loading reads a slot, decrypts it and deserializes it through
 * The.setup, turning failures into InvalidSaveException. MergeSaveFormats copies the best of three
 * slots into the default one.
 */
using System;

using UnityEngine;

internal static class Saves {
    /// <summary>
    /// Set by OnlineSaves once a progress is in place and cleared by OnlineSaves.Reinit.
    /// </summary>
    public static bool isReady;

    /// <summary>
    /// Set by SoftSave; cleared only after SaveProgress hands an upload to OnlineSaves without
    /// throwing.
    /// </summary>
    static bool enqueOnlineSave;


    /// <summary>
    /// Internal variable for saves migration
    /// </summary>
    static int CurrentSaveFormatVersion = 1;



    /// <summary>
    /// Replaces progress with a default save, then stores it locally and uploads it.
    /// </summary>
    public static void ResetAccount() {
        The.progress = The.setup.CreateDefaultSave();
        SaveProgress(The.progress, true);
    }

    public static string GetSaveTextAndHash(ProgressAbstract progress, out string localHash) {
        // SaveRandom is reset before serializing, as the loader does before deserializing; the
        // hash is then computed from the serialized text by Encryption.Sha1ToBase64.
        PintHelper.SaveRandom = 0;
        var saveText = progress.Serialize();
        localHash = Encryption.Sha1ToBase64(saveText);
        return saveText;
    }

    public static ProgressAbstract LoadProgressFromBytes(byte[] responseBytes) {
        // Unlike LoadProgressFromData, this path does no decryption and takes no hash.
        return LoadProgressFromString(responseBytes.GetString());
    }

    public static ProgressAbstract LoadProgressFromString(string progressString) {
        return The.setup.DeserializeProgress(progressString);
    }

    /// <summary>
    /// Only Campaign progress is saved. saveLocal writes the default slot, the local hash is
    /// recorded in saveState in every case, and postOnServer starts an upload of the same text. Any
    /// exception is logged and swallowed, so a failed save leaves enqueOnlineSave unchanged.
    /// </summary>
    public static void SaveProgress(ProgressAbstract progress, bool postOnServer, bool saveLocal = true, bool allowBackups = true) {
        if (The.gameKind != GameKind.Campaign) {
            Debug.Log("SAVE: Ignoring save because not Campaign gameKind: " + The.gameKind);
            return;
        }

        if (postOnServer) {
            Debug.Log("SAVE: !!!!!!!!!!!!!!!!!!!!!!!!!!!!!! SaveProgress postOnServer=" + postOnServer + " " + progress.GetDescription());
        }
        try {
            var localSaveText = GetSaveTextAndHash(progress, out var localHash);

            var localSaveDescription = progress.GetPackedNiceDescription();
            var localSaveTextPacked = localSaveText;
            if (saveLocal) {
                SaveToPrefs(localSaveDescription, localSaveTextPacked, localHash);
                OnlineSaves.SaveCurrentState();
            }

            Debug.Log("SAVE: Progress saved");

            // This second call is the one that stores the new local hash.
            OnlineSaves.SaveCurrentState(localHash);

            if (postOnServer) {
                // OnlineSaves.instance must have been set through SetInstance by this point.
                OnlineSaves.instance.SaveProgress(localSaveText, localSaveDescription, localHash, true, CurrentSaveFormatVersion);
                enqueOnlineSave = false;
            }
        } catch (Exception e) {
            Debug.Log(e.ToString());
        }
    }

    static void SaveToPrefs(string profileName, string saveText, string hash) {
        SaveToPrefsRaw(profileName, saveText, hash, string.Empty);
    }

    /// <summary>
    /// Writes all four keys of a slot and flushes PlayerPrefs; suffix selects the slot, and an
    /// empty suffix means the default slot.
    /// </summary>
    public static void SaveToPrefsRaw(string profileDescription, string saveText, string hash, string suffix) {
        PlayerPrefs.SetString(SaveFileHash(suffix), hash);
        PlayerPrefs.SetString(SaveFileData(suffix), saveText);
        PlayerPrefs.SetInt(SaveFileFormat(suffix), CurrentSaveFormatVersion);
        PlayerPrefs.SetString(SaveFileName(suffix), profileDescription);
        PlayerPrefs.Save();
        Debug.Log("SAVE: Save " + profileDescription + " saved to PlayerPrefs");
    }

    /// <summary>
    /// Returns SaveKey
    /// </summary>
    static string SaveKey(string prefix, string type, string forcePrefix = null) {
        // Example: an empty prefix, type Data and forcePrefix dev give Savedev_Data; with no
        // forcePrefix the auth prefix is empty, giving Save_Data.
        var authPrefix = forcePrefix ?? GetAuthPrefix();
        return string.Format("Save{0}_{1}{2}", authPrefix, prefix, type);
    }

    /// <summary>
    /// Returns AuthPrefix
    /// </summary>
    static string GetAuthPrefix() {
        // Slots read without a forced prefix therefore use the same keys whoever is logged in.
        return string.Empty;
    }

    /// <summary>
    /// Returns SaveFileName
    /// </summary>
    public static string SaveFileName(string prefix, string forceAuthPrefix = null) {
        return SaveKey(prefix, "Name", forceAuthPrefix);
    }

    /// <summary>
    /// Returns SaveFileData (Save text)
    /// </summary>
    public static string SaveFileData(string prefix, string forceAuthPrefix = null) {
        return SaveKey(prefix, "Data", forceAuthPrefix);
    }

    /// <summary>
    /// Returns SaveFileHash
    /// </summary>
    public static string SaveFileHash(string prefix, string forceAuthPrefix = null) {
        return SaveKey(prefix, "Hash", forceAuthPrefix);
    }

    /// <summary>
    /// Unlike the other key builders, this one takes no auth prefix, so the format key always uses
    /// GetAuthPrefix.
    /// </summary>
    public static string SaveFileFormat(string prefix) {
        return SaveKey(prefix, "Format", null);
    }

    /// <summary>
    /// Reads a slot's data and hash; if the data is empty and fallback is allowed, the dev slot is
    /// read instead. Every exception becomes InvalidSaveException, and only the non-format ones are
    /// logged first.
    /// </summary>
    public static ProgressAbstract LoadProgressRaw(string prefix, string authPrefix = null, bool allowFallbackToDev = true) {
        try {
            var saveFileData = SaveFileData(prefix, authPrefix);

            var loadedSaveText = PlayerPrefs.GetString(saveFileData);
            var hash = PlayerPrefs.GetString(SaveFileHash(prefix, authPrefix));

            if (allowFallbackToDev && string.IsNullOrEmpty(loadedSaveText)) {
                var devuid = "dev";
                loadedSaveText = PlayerPrefs.GetString(SaveFileData(prefix, devuid));
                hash = PlayerPrefs.GetString(SaveFileHash(prefix, devuid));
            }

            return LoadProgressFromData(hash, loadedSaveText);
        } catch (FormatException ex1) {
            throw new InvalidSaveException("CorruptedSaveFile", "Inner exception: " + ex1);
        } catch (Exception ex2) {
            Logger.LogError(ex2.ToString());
            throw new InvalidSaveException("CorruptedSaveFile", "Inner exception: " + ex2);
        }
    }

    public static ProgressAbstract LoadProgressFromData(string needHash, string data) {
        var plainSaveData = Encryption.AutoDecryptJson(data);
        // Null from AutoDecryptJson means there is no usable save, and it is returned as null
        // rather than thrown.
        if (plainSaveData == null) {
            return null;
        }
        return LoadProgressFromPlainData(needHash, plainSaveData);
    }

    /// <returns> progress. </returns>
    /// <param name="needHash"> if empty, don't check hash. </param>
    /// <param name="plainSaveData"> Save data. Shouldn't be encrypted. </param>
    public static ProgressAbstract LoadProgressFromPlainData(string needHash, string plainSaveData) {
        // Empty data means there is no save, which is not treated as an error.
        if (string.IsNullOrEmpty(plainSaveData)) {
            return null;
        }
        if (!Encryption.IsDecrypted(plainSaveData)) {
            Debug.LogError("Wrong encoding: " + plainSaveData);
            throw new InvalidSaveException("WrongSaveEncoding", "!Encryption.IsDecrypted(decryptedSaveData)");
        }

        try {
            // SaveRandom is reset and CheckSave is enabled before deserializing. On failure, the
            // member path recorded by PintHelper is logged and cleared, and the exception is
            // rethrown.
            PintHelper.SaveRandom = 0;
            PintHelper.CheckSave = true;
            return The.setup.DeserializeProgress(plainSaveData);
        } catch (Exception e) {
            Debug.LogError("Exception while parsing save, MemberPathNew: " + PintHelper.MemberPath + ". Exception: " + e);
            PintHelper.ClearPath();
            throw;
        }
    }

    public static bool HasSave() { return HasSaveRaw(string.Empty); }

    public static bool HasSaveRaw(string prefix, string forceAuthPrefix = null) {
        return !string.IsNullOrEmpty(PlayerPrefs.GetString(SaveFileData(prefix, forceAuthPrefix)));
    }

    public static string LoadDescription(string prefix) {
        return PlayerPrefs.GetString(SaveFileName(prefix));
    }

    public static void SaveProgress() {
        SaveProgress(The.progress, false);
    }

    public static void SaveProgressToServer() {
        SaveProgress(The.progress, true);
    }

    /// <summary>
    /// Reads the default slot only when no progress is in memory; otherwise the current progress is
    /// returned. With exceptions true, failures propagate and The.progress stays null; with false,
    /// they are logged and replaced by a default save. A null result means the slot was empty.
    /// </summary>
    public static ProgressAbstract LoadSave(bool exceptions) {
        if (The.progress == null) {
            try {
                The.progress = LoadProgressRaw(string.Empty);

                if (The.progress != null) {
                    The.progress.Check();

                    Debug.LogWarning("<<<<<<< LoadProgress " + The.progress.GetDescription());
                }
            } catch (Exception e) {
                if (exceptions) {
                    throw;
                }
                Debug.LogError(e);
                The.progress = The.setup.CreateDefaultSave();
            }
        }
        return The.progress;
    }

    /// <summary>
    /// Simple LoadSave shortcut.
    /// </summary>
    public static ProgressAbstract LoadSaveOrCreateNew() {
        // LoadSave(false) can still return null for an empty slot, hence the second fallback.
        var progress = LoadSave(false);
        if (progress == null) {
            Debug.LogError("Progress = NULL!! Creating DEV progress!");
            The.progress = The.setup.CreateDefaultSave();
        }

        return The.progress;
    }

    /// <summary>
    /// Removes only the four keys of the default slot.
    /// </summary>
    public static void DeleteLocalProgress() {
        PlayerPrefs.DeleteKey(SaveFileData(""));
        PlayerPrefs.DeleteKey(SaveFileName(""));
        PlayerPrefs.DeleteKey(SaveFileFormat(""));
        PlayerPrefs.DeleteKey(SaveFileHash(""));
        PlayerPrefs.Save();
    }

    public static void CheckProgress() {
        if (The.progress == null) {
            Debug.LogError("Progress = NULL!! Creating DEV progress!");
            The.progress = LoadSave(false) ?? The.setup.CreateDefaultSave();
        }
    }

    /// <summary>
    /// Stores progress locally now and leaves the upload to SaveProgressToServerIfNeeded.
    /// </summary>
    public static void SoftSave() {
        SaveProgress();
        enqueOnlineSave = true;
    }

    public static void SaveProgressToServerIfNeeded() {
        if (enqueOnlineSave) {
            // Uploads without writing prefs again, and clears the pending flag when the hand-off
            // succeeds.
            SaveProgress(The.progress, true, false, false);
        }
    }

    /// <summary>
    /// Compares three slots: default (empty auth prefix), the client uid prefix and the fixed
    /// devold prefix. Starting from the default, each later slot becomes the best if the best is
    /// null or if it IsBetterThan the best. A winner other than the default is moved into the
    /// default keys. Loading errors from any slot propagate as InvalidSaveException.
    /// </summary>
    public static void MergeSaveFormats() {
        if (!The.setup.mergeSaveFormats) {
            return;
        }
        var dev = Auth.GetClientUid();
        var devold = "cd9e459ea708a948d5c2f5a6ca8838cf";
        var defaultSlot = LoadProgressRaw(string.Empty, string.Empty, false);
        var clientUidSlot = LoadProgressRaw(string.Empty, dev, false);
        var legacySlot = LoadProgressRaw(string.Empty, devold, false);

        if (defaultSlot != null) {
            Debug.Log("SAVE: p0 is " + defaultSlot.GetDescription());
        }
        if (clientUidSlot != null) {
            Debug.Log("SAVE: p1 is " + clientUidSlot.GetDescription());
        }
        if (legacySlot != null) {
            Debug.Log("SAVE: p2 is " + legacySlot.GetDescription());
        }

        // Example: if the default slot is empty, the client uid slot is set and the devold slot is
        // worse than it, best ends up as the client uid slot and that slot is moved.
        var best = defaultSlot;
        if (best == null || (clientUidSlot != null && clientUidSlot.IsBetterThan(best))) {
            best = clientUidSlot;
        }
        if (best == null || (legacySlot != null && legacySlot.IsBetterThan(best))) {
            best = legacySlot;
        }
        if (best != null) {
            Debug.Log("SAVE: best is " + best.GetDescription());
        }

        // Reference comparison tells which slot won; when the default slot wins, nothing is moved.
        if (clientUidSlot != null && best == clientUidSlot) {
            MoveSaveToDefault(dev);
        } else if (legacySlot != null && best == legacySlot) {
            MoveSaveToDefault(devold);
        }
    }

    /// <summary>
    /// Copies name, data and hash into the default slot; the format key is rewritten with
    /// CurrentSaveFormatVersion rather than copied.
    /// </summary>
    static void MoveSaveToDefault(string slotPrefix) {
        var saveFileName = SaveFileName(string.Empty, slotPrefix);
        var saveFileData = SaveFileData(string.Empty, slotPrefix);
        var saveFileHash = SaveFileHash(string.Empty, slotPrefix);

        var name = PlayerPrefs.GetString(saveFileName);
        var data = PlayerPrefs.GetString(saveFileData);
        var hash = PlayerPrefs.GetString(saveFileHash);

        Debug.LogError("SAVE: Copy " + saveFileData + " (" + name + ") to default (" + LoadDescription(string.Empty) + ")");
        SaveToPrefsRaw(name, data, hash, string.Empty);

        // The source keys are deleted only once the default data key exists.
        if (PlayerPrefs.HasKey(SaveFileData(string.Empty, null))) {
            DeleteSave(slotPrefix);
        }
    }

    /// <summary>
    /// Removes the name, data and hash keys of the slot with the given auth prefix.
    /// </summary>
    static void DeleteSave(string authPrefix) {
        var saveFileName = SaveFileName(string.Empty, authPrefix);
        var saveFileData = SaveFileData(string.Empty, authPrefix);
        var saveFileHash = SaveFileHash(string.Empty, authPrefix);
        Debug.LogError("SAVE: Deleting old format save " + saveFileData + " (" + PlayerPrefs.GetString(saveFileName) + ")");
        PlayerPrefs.DeleteKey(saveFileName);
        PlayerPrefs.DeleteKey(saveFileData);
        PlayerPrefs.DeleteKey(saveFileHash);
        PlayerPrefs.Save();
    }

    public static RewardsStatus GetRewardStatus(BonusKind eventType) {
        // Returns an empty status when no progress is loaded.
        if (The.progress == null) {
            return RewardsStatus.GetEmpty();
        }
        return The.progress.GetRewardStatus(eventType);
    }

    /// <summary>
    /// Does nothing without progress or when the reward was already received. Otherwise it marks
    /// the reward received and saves locally before the reward is processed.
    /// </summary>
    public static void ReceiveReward(FriendEventConfig friendEventConfig, BonusKind eventType) {
        if (The.progress == null) {
            Debug.LogWarning("No save found!");
            return;
        }

        var rewards = The.progress.GetRewardStatus(eventType);
        if (rewards != null && rewards.IsReceived()) {
            return;
        }

        The.progress.RewardStatus[eventType] = new RewardsStatus {
            state = RewardsState.Received
        };
        SaveProgress();
        RewardHelper.Process(friendEventConfig);
    }
}
#pragma warning restore 429
