/*
 * Looks up display strings by id in a tab-separated text file under StreamingAssets, read into a
 * static dictionary on the first call.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 文字表：按编号取界面上显示的中文（StreamingAssets/AndroidAsset/Text/ChineseString.txt，每行“编号\t文字”）
/// </summary>
public class TxTFiles
{
    private static Dictionary<string, string> strDic;

    public static string GetChineseString(string id)
    {
        if (strDic == null)
        {
            strDic = new Dictionary<string, string>();
            string path = Path.Combine(Application.streamingAssetsPath, "AndroidAsset/Text/ChineseString.txt");
            foreach (string line in File.ReadAllLines(path))
            {
                string[] kv = line.Split('\t');
                // Lines without exactly one tab are skipped; a repeated id keeps its last text.
                if (kv.Length == 2)
                {
                    strDic[kv[0]] = kv[1];
                }
            }
        }
        string str;
        // An unknown id is returned as it is.
        return strDic.TryGetValue(id, out str) ? str : id;
    }
}
