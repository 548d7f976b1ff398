/*
 * Parses "key,value" text, one pair per line, into a dictionary with both sides trimmed, which
 * also strips trailing carriage returns. Null input gives null. Lines without exactly one comma,
 * blank lines included, are logged and skipped, and a duplicate key makes Dictionary.Add throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class DictionaryParser : MonoBehaviour
{
    public static Dictionary<string, string> Parse(string text) {

        if (text == null) {
            Debug.Log("Text is null");
            return null;			
        }

        string[] lines = text.Split('\n');
        if (lines.Length == 0)
            return null;

        Dictionary<string, string> dictionary = new Dictionary<string, string>();

        foreach (string line in lines) {
            string[] item = line.Split(',');
            if (item.Length == 2) {
                dictionary.Add(item[0].Trim(), item[1].Trim());
            } else {
                Debug.LogError("Bad line:" + line);
            }
        }

        Debug.Log("Parsed dictionary: " + dictionary.Count);

        return dictionary;
    }
}
