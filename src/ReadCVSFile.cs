/*
 * Reads a .csv file under the project's _Game/Datas folder and returns every line after the first,
 * split on commas.
 */
using System.IO;

using UnityEngine;
using System.Collections.Generic;

public class ReadCVSFile
{
    public static List<string[]> ReadFile(string fileName)
    {
        List<string[]> dataPack = new List<string[]>();

        string dataAsPath = Application.dataPath + "/_Game/Datas/";
        string[] data = File.ReadAllLines(dataAsPath + fileName + ".csv");

        // Starting at index 1 skips the header line, so a header-only file gives an empty list.
        for (int i = 1, count = data.Length; i < count; i++)
        {
            dataPack.Add(data[i].Split(new char[] { ',' }));
        }

        return dataPack;
    }
}
