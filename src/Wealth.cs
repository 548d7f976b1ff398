/*
 * Keeps the player's resource balances in one static holder, saves them and a queue of unsent
 * transactions to PlayerPrefs, and reports changes to the server. Init must run first. It loads
 * both objects from prefs or creates empty ones. Add, AddLocally and Consume then change
 * playerWealth, raise the change callback and save. ReportConsume sends one transaction when the
 * device looks online, and queues it when offline or when the send fails. ReportPaymentsCoroutine,
 * started by OnAuthorized, retries that queue every ten seconds. Lives regenerate on a timer:
 * CheckAndGiveLives counts the intervals since LastHeartIncrease and schedules the next check in
 * incomeMap, which CheckIncome and CheckCurrentIncome poll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.adjust.sdk;
using LitJson;
using UnityEngine;

public static class Wealth
{

    #region private state
    /// <summary>
    /// Null until Init assigns it. Get, Add, Consume, HasEnchant and GetEnchantExpiration check for
    /// null. Set, Fits, GiveEnchant, RemoveEnchant and AddLocally use it directly, so they need
    /// Init to have run.
    /// </summary>
    public static ServerSynchronizedWealth playerWealth;

    /// <summary>
    /// Transactions the server has not yet accepted. Init replaces this instance with the one
    /// stored under "wealthTransactions", and SaveCurrentState writes it back.
    /// </summary>
    private static TransactionContainer transactionContainer = new TransactionContainer();
    /// <summary>
    /// One countdown per resource until its next scheduled income. It lives only in memory and is
    /// never saved. CheckCurrentIncome reads only the LIVES entry.
    /// </summary>
    private static Dictionary<WealthType, DateTimeTimer> incomeMap = new Dictionary<WealthType, DateTimeTimer>();

    #endregion

    #region accessors
    /// <summary>
    /// Stored inside playerWealth, so it is saved with the balances. CheckAndGiveLives measures
    /// regeneration from this moment.
    /// </summary>
    public static DateTime LastHeartIncrease
    {
        get { return Wealth.playerWealth.LastHeartIncrease; }
        set { Wealth.playerWealth.LastHeartIncrease = value; }
    }
    #endregion

    #region general wealth staff
    public static void Init()
    {
        // When ReadPrefs returns null, a fresh empty wealth object is used instead.
        Wealth.playerWealth = IntegrationUtils.ReadPrefs<ServerSynchronizedWealth>(
                    "wealth", ServerSynchronizedWealth.Deserialize);

        if (Wealth.playerWealth == null)
        {
            Wealth.playerWealth = new ServerSynchronizedWealth();
        }

        Wealth.transactionContainer = IntegrationUtils.ReadPrefs<TransactionContainer>(
                "wealthTransactions", TransactionContainer.Deserialize);

        if (Wealth.transactionContainer == null)
        {
            Wealth.transactionContainer = new TransactionContainer();
        }

        // Raises the change callback once, so listeners see the balances just loaded.
        OnRubiesChanged();
    }

    public static void SaveCurrentState()
    {
        IntegrationUtils.SaveToPrefs<ServerSynchronizedWealth>(
            "wealth", playerWealth);

        IntegrationUtils.SaveToPrefs<TransactionContainer>(
            "wealthTransactions", transactionContainer);

        // The two SaveToPrefs calls only set keys. PlayerPrefs.Save writes the pending preferences
        // to disk now rather than on application quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Applies the amount with the current UTC time, then reports it twice. The first report goes
    /// to TransactionReport, the second to the server through ReportConsume, and both carry the new
    /// balance. Unlike AddLocally, it does not notify paymentService.
    /// </summary>
    public static void Add(WealthType resourceType, int amount, TransactionType txType)
    {
        if (playerWealth == null)
        {
            Debug.LogWarning("Player walth is null!");
            return;
        }

        playerWealth.AddLocally(resourceType, amount, txType, DateTime.UtcNow);
        TransactionReport.ReportConsume(resourceType, amount, playerWealth.Get(resourceType), txType);
        ReportConsume(resourceType, amount, playerWealth.Get(resourceType), txType);
        OnRubiesChanged();
        SaveCurrentState();
    }

    public static void ReportConsume(WealthType resourceType, int value, int balance, TransactionType txType, Action successCallback = null, bool allowQueue = true)
    {
        // Reachability only says whether a network path exists. A send can still fail, and the
        // error callback handles that case.
        var online = (Application.internetReachability != NetworkReachability.NotReachable);
        // The transaction is built before the branch, so the same object is sent or queued.
        var transaction = new Transaction(resourceType, value, balance, txType);
        // When online, this sends a one-item request. If it fails and allowQueue is true, the
        // transaction is queued for ReportPaymentsCoroutine. When offline, it is queued directly.
        // successCallback runs only after a successful send, never on a queued path. For example,
        // consuming 5 rubies offline queues a transaction with value -5 and the balance after the
        // change.
        if (online)
        {
            var transactions = new List<AbstractRequest> { transaction };
            var request = ReportTransactionsRequest.GetReportTransactionsRequest(transactions);
            Server.SendPostRequestArray(request, transactions, (wwwRequest) =>
            {
                if (successCallback != null)
                    successCallback();
            }, (wwwRequest) =>
            {
                if (allowQueue)
                {
                    transactionContainer.transactionQueue.Add(transaction);
                    SaveCurrentState();
                }
            }
                );
        }
        else if (allowQueue)
        {
            transactionContainer.transactionQueue.Add(transaction);
            SaveCurrentState();
        }
    }

    public static void OnLiveGained()
    {
        if (IntegrationCallbacks.OnLiveGained != null)
        {
            IntegrationCallbacks.OnLiveGained();
        }
    }
    /// <summary>
    /// Called after changes to any resource, not only rubies. When no listener is registered, it
    /// logs an error instead.
    /// </summary>
    static void OnRubiesChanged()
    {
        if (IntegrationCallbacks.OnRubiesChanged != null)
        {
            IntegrationCallbacks.OnRubiesChanged();
        }
        else
        {
            Debug.LogError("GuiBase.UpdateResourceListeners not set!");
        }
    }

    /// <summary>
    /// Like Add, but it notifies paymentService with the new balance and the delta, and it does not
    /// call TransactionReport or ReportConsume.
    /// </summary>
    public static void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime updateTime)
    {
        playerWealth.AddLocally(resourceType, amount, txType, updateTime);
        The.paymentService.OnWealthChanged(resourceType, playerWealth.Get(resourceType), amount, txType, updateTime);
        OnRubiesChanged();
        SaveCurrentState();
    }

    public static int Get(WealthType resourceType)
    {
        if (playerWealth == null)
        {
            Debug.LogWarning("playerWealth = null, while Getting " + resourceType);
            return 0;
        }
        return playerWealth.Get(resourceType);
    }

    public static int GetUnreportedTransactionsCount()
    {
        return transactionContainer.GetUnreportedTransactionsCount();
    }

    /// <summary>
    /// The report always uses value 1, balance 1 and PurchaseLives, whatever the item is. Nothing
    /// is saved here.
    /// </summary>
    public static void GiveEnchant(WealthType itemType, TimeSpan expiresIn)
    {
        playerWealth.GiveEnchant(itemType, expiresIn);
        ReportConsume(itemType, 1, 1, TransactionType.PurchaseLives);
        OnRubiesChanged();
    }

    public static void GiveEnchant(WealthType itemType)
    {
        playerWealth.GiveEnchant(itemType);
        ReportConsume(itemType, 1, 1, TransactionType.PurchaseLives);
        OnRubiesChanged();
    }

    public static void RemoveNextIncome(WealthType wealthType)
    {
        incomeMap.Remove(wealthType);
    }

    /// <summary>
    /// Replaces any countdown already set for this resource.
    /// </summary>
    public static void SetSecondsTilNextIncome(WealthType resourceType, float secondsTillNext)
    {
        incomeMap[resourceType] = new DateTimeTimer(secondsTillNext);
    }

    /// <summary>
    /// Returns 0 when no countdown is set for the type.
    /// </summary>
    public static float GetSecondsTillNextWealthUpdate(WealthType type)
    {
        DateTimeTimer sum;
        if (incomeMap.TryGetValue(type, out sum))
        {
            return sum.Left();
        }
        return 0f;
    }
    /// <summary>
    /// LIVES is clamped to the maximum first, so with MaxLives 5 a call of Set(LIVES, 8) stores 5.
    /// PREMIUM_ACCOUNT and NO_ADS act as enchant switches: any positive amount grants the enchant,
    /// zero or less removes it. This method neither reports nor saves.
    /// </summary>
    public static void Set(WealthType resourceType, int amount)
    {
        if (resourceType == WealthType.LIVES)
        {
            amount = Math.Min(amount, GetMaxLives());
        }
        if (resourceType == WealthType.PREMIUM_ACCOUNT)
        {
            if (amount > 0)
            {
                playerWealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
            }
            else
            {
                playerWealth.RemoveEnchant(WealthType.PREMIUM_ACCOUNT);
            }
        }
        else if (resourceType == WealthType.NO_ADS)
        {
            if (amount > 0)
            {
                playerWealth.GiveEnchant(WealthType.NO_ADS);
            }
            else
            {
                playerWealth.RemoveEnchant(WealthType.NO_ADS);
            }
        }
        else
        {
            playerWealth.Set(resourceType, amount);
        }
        OnRubiesChanged();
    }

    public static bool Fits(WealthType resourceType, int value)
    {
        if (playerWealth.Fits(resourceType, value))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A zero or negative value is rejected before any state changes. On success it notifies
    /// paymentService, sends both reports with the negative delta and the balance Get returns
    /// afterwards, raises the callback and saves. On failure nothing is reported.
    /// </summary>
    public static bool Consume(WealthType resourceType, int value, TransactionType txType)
    {
        if (value <= 0)
        {
            return false;
        }

        if (playerWealth == null)
        {
            Debug.LogWarning("Player walth is null, while consuming " + resourceType + ": " + value);
            return false;
        }
        if (playerWealth.Consume(resourceType, value, txType))
        {
            The.paymentService.OnWealthChanged(resourceType, playerWealth.Get(resourceType), -value, txType, DateTime.UtcNow);
            TransactionReport.ReportConsume(resourceType, -value, playerWealth.Get(resourceType), txType);
            ReportConsume(resourceType, -value, playerWealth.Get(resourceType), txType);
            OnRubiesChanged();
            SaveCurrentState();
            Debug.Log("Consumed:" + resourceType + " " + value);
            return true;
        }
        else
        {
            Debug.Log("Not Consumed:" + resourceType + " " + value);
            return false;
        }
    }

    public static void RemoveEnchant(WealthType itemType)
    {
        playerWealth.RemoveEnchant(itemType);
        OnRubiesChanged();
    }

    public static bool HasEnchant(WealthType itemType)
    {
        if (playerWealth == null)
        {
            Debug.LogWarning("playerWealth = null, while checking Enchant " + itemType);
            return false;
        }
        return playerWealth.HasEnchant(itemType);
    }

    public static DateTime? GetEnchantExpiration(WealthType itemType)
    {
        if (playerWealth == null)
        {
            Debug.LogWarning("playerWealth = null, while checking Enchant " + itemType);
            return null;
        }
        return playerWealth.GetEnchantExpiration(itemType);
    }

    public static bool IsPremiumAccount()
    {
        return HasEnchant(WealthType.PREMIUM_ACCOUNT) || HasEnchant(WealthType.PREMIUM_ACCOUNT_SUBSCRIPTION);
    }

    public static bool HasUnlimitedLives()
    {
        return HasEnchant(WealthType.UNLIMITED_LIVES) || IsPremiumAccount();
    }

    /// <summary>
    /// A premium account counts as permanent. An UNLIMITED_LIVES enchant counts only when it has no
    /// expiration; a timed one returns false.
    /// </summary>
    public static bool HasUnlimitedLivesForever()
    {
        if (IsPremiumAccount())
        {
            return true;
        }
        if (HasEnchant(WealthType.UNLIMITED_LIVES))
        {
            var expiration = GetEnchantExpiration(WealthType.UNLIMITED_LIVES);
            if (!expiration.HasValue)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsNoAdsAccount()
    {
        return HasEnchant(WealthType.NO_ADS);
    }

    /// <summary>
    /// Unlimited lives are checked first, so the stored count matters only without them.
    /// </summary>
    public static bool IsLivesOk()
    {
        if (HasUnlimitedLives())
        {
            return true;
        }
        return GetLives(false) > 0;
    }

    /// <summary>
    /// Saves a second time after the artifact is added, because Consume saved before AddArtifact
    /// ran.
    /// </summary>
    public static bool BuyArtifactForRubies(int rubyCount, ArtifactKind artifactKind)
    {
        if (rubyCount > 0 && Consume(WealthType.RUBIES, rubyCount, TransactionType.ConvertRubies))
        {
            ProgressLogic.AddArtifact(artifactKind);
            SaveCurrentState();
            return true;
        }
        return false;
    }

    public static bool ConvertRubiesToLives(int rubyCount)
    {
        if (rubyCount > 0 && Consume(WealthType.RUBIES, rubyCount, TransactionType.PurchaseLives))
        {
            // Integer division. With LifeToRubyRatio 3, spending 10 rubies gives 3 lives, and all
            // 10 rubies are still consumed.
            AddLocally(WealthType.LIVES, rubyCount / The.rubySetup.LifeToRubyRatio, TransactionType.PurchaseLives, DateTime.UtcNow);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing while lives are unlimited.
    /// </summary>
    public static void ReturnLife()
    {
        if (!HasUnlimitedLives())
        {
            Wealth.Add(WealthType.LIVES, 1, TransactionType.ReturnLife);
        }
    }
    #endregion

    #region income check schedule
    /// <summary>
    /// Coroutine that runs one check and does not reschedule itself. It waits one frame, raises any
    /// delay under one second to one second, polls the timer every frame, then calls
    /// CheckCurrentIncome.
    /// </summary>
    public static IEnumerator CheckIncome(float delay)
    {

        yield return null;
        if (delay < 1.0f)
        {
            Debug.LogError("Coroutine delay too small " + delay + ". Setting to 1");
            delay = 1.0f;
        }
        var timer = new RealTimer(delay);
        while (!timer.IsEnded())
        {
            yield return null;
        }
        CheckCurrentIncome();
    }

    /// <summary>
    /// Acts only once the LIVES countdown has ended. The countdown is removed before
    /// CheckAndGiveLives, so that method can set a new one.
    /// </summary>
    public static void CheckCurrentIncome()
    {
        if (incomeMap.ContainsKey(WealthType.LIVES))
        {
            var time = incomeMap[WealthType.LIVES];
            if (time.IsEnded())
            {
                RemoveNextIncome(WealthType.LIVES);
                CheckAndGiveLives();
            }
        }
    }

    public static void CheckAndGiveLives()
    {
        var currentTime = DateTime.UtcNow;
        var lastTime = LastHeartIncrease;
        var timeElapsed = currentTime.Subtract(lastTime);
        // Whole intervals elapsed, truncated toward zero. With LifeIncomeDelay 600 and 1500
        // seconds elapsed, livesPass is 2. If the clock is earlier than the anchor, the result is
        // zero or negative and no lives are added.
        var livesPass = (int)(timeElapsed.TotalSeconds / The.rubySetup.LifeIncomeDelay);
        var futureLives = GetLives(false) + livesPass;
        // At or above the maximum, the anchor moves to now and no countdown is scheduled. Below
        // it, the next check is set for the end of the next interval. For example, 1 life plus 2
        // gives 3, fewer than 5, so next is anchor + 600 × 3 = 1800 s, which is 300 s from now.
        if (futureLives >= GetMaxLives())
        {
            LastHeartIncrease = currentTime;
        }
        else
        {
            var next = lastTime.AddSeconds(The.rubySetup.LifeIncomeDelay * (1 + livesPass));
            float timeToNextLiveincrease = (float)next.Subtract(DateTime.UtcNow).TotalSeconds;
            SetSecondsTilNextIncome(WealthType.LIVES, timeToNextLiveincrease);
        }
        if (livesPass > 0)
        {
            AddLocally(WealthType.LIVES, livesPass, TransactionType.LifeIncomeByTimer, DateTime.UtcNow);
            OnLiveGained();
        }
    }
    #endregion

    #region auth
    /// <summary>
    /// An endless loop that wakes every ten seconds. It skips the round when the container is
    /// missing, the queue is empty or the device is offline. It copies the queue so the batch stays
    /// fixed while new transactions are added during the request. On success it removes exactly the
    /// copied items and saves. On failure it only logs, so the whole batch is retried next round.
    /// </summary>
    public static IEnumerator ReportPaymentsCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(10f);
            if (transactionContainer == null)
            {
                Debug.LogError("transactionContainer is null!");
                continue;
            }
            if (transactionContainer.transactionQueue.Count == 0)
            {
                continue;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                continue;
            }
            var transactionsCopy = new List<AbstractRequest>();
            foreach (var tx in transactionContainer.transactionQueue)
            {
                transactionsCopy.Add(tx);
            }
            var request = ReportTransactionsRequest.GetReportTransactionsRequest(transactionsCopy);
            yield return Server.SendPostRequestArrayCoroutine(request, transactionsCopy, (wwwRequest) =>
            {
                foreach (var t in transactionsCopy)
                {
                    transactionContainer.transactionQueue.Remove((Transaction)t);
                }
                SaveCurrentState();
            }, (wwwRequest) =>
            {
                if (wwwRequest != null && wwwRequest.www != null)
                    Debug.LogError("Request:" + wwwRequest + " error: [" + wwwRequest.www.exception + "]");
            }
                );
        }
    }
    /// <summary>
    /// Starts the reporting loop only when auth is enabled and the platform is not WebGL. Each call
    /// starts another loop.
    /// </summary>
    public static void OnAuthorized()
    {
        if (Auth.IsAuthEnabled() && Application.platform != RuntimePlatform.WebGLPlayer)
        {
            Integration.StartCoroutine(ReportPaymentsCoroutine());
        }
    }
    #endregion

    #region Lives   
    /// <summary>
    /// With addFakeLive during a running game, one extra life is counted, capped at the maximum.
    /// With max 5, 2 lives read as 3 and 5 stay 5.
    /// </summary>
    public static int GetLives(bool addFakeLive = false)
    {
        int lives = Wealth.Get(WealthType.LIVES);
        if (addFakeLive && GameLogicAbstract.GameInProgress())
        {
            lives++;
            lives = Math.Min(GetMaxLives(), lives);
        }
        return lives;
    }

    public static int GetMaxLives()
    {
        return The.rubySetup.MaxLives;
    }

    /// <summary>
    /// Uses equality, so a stored count above the maximum reads as not full.
    /// </summary>
    public static bool IsLivesFull(bool addFakeLive = false)
    {
        return GetLives(addFakeLive) == GetMaxLives();
    }
    #endregion
}
