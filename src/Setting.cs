/*
 * Stores a single int in gate.txt under the persistent data path. Write replaces the file with its
 * four-byte form, and Read throws if the file is missing or too short. Awake must run first to set
 * the path.
 */
using UnityEngine;
using System.IO;

public class Setting : MonoBehaviour
{
    public static Setting instance;
    string strPath;

    void Awake()
    {
        instance = this;
        strPath = Application.persistentDataPath + "/gate.txt";
    }

    public void Write(int score)
    {
        FileStream fs = new FileStream(strPath, FileMode.Create);
        BinaryWriter w = new BinaryWriter(fs);

        w.Write(score);

        w.Close();
    }

    public int Read()
    {
        FileStream fs = new FileStream(strPath, FileMode.Open);
        BinaryReader r = new BinaryReader(fs);

        int score = r.ReadInt32();

        r.Close();

        return score;
    }
}
