/*
 * Editor context-menu helpers that run System.IO.Path on the serialized strings and log the
 * result: splitting a full path into file name and directory, joining a slot name, a Screenshots
 * folder and a file name, and writing a text file under the persistent data folder.
 */
using System.IO;
using UnityEngine;

public class JG_CompoundFileNameTester : MonoBehaviour
{
    [SerializeField] string totalCompoundName = "";
    [SerializeField] string slotName = "";
    [SerializeField] string fileName = "";

    [ContextMenu("TestName")]
    public void TestName()
    {
        //get file name
        string finelName = Path.GetFileName(totalCompoundName);
        Debug.Log("File Name :: " + finelName);

        //get directoryName
        string dirPath = Path.GetDirectoryName(totalCompoundName);
        Debug.Log("directory :: " + dirPath);
    }
    [ContextMenu("GetCompoundPath")]
    public string GetCompoundPath()
    {
        // Path.Combine inserts a separator only when the left part lacks one, so the trailing
        // separator adds no second one; for example, slot "s1" and file "a.png" give
        // "s1/Screenshots/a.png" where '/' is the separator.
        var getSlotDir = Path.Combine(slotName, "Screenshots" + Path.DirectorySeparatorChar);
        getSlotDir = Path.Combine(getSlotDir, fileName);
        Debug.Log("Final Path " + getSlotDir);

        return getSlotDir;
    }
    [ContextMenu("TestWriteFile")]
    public void TestWriteFile()
    {
        string txt = "AWEGAWEGEQWAGWAH awehAWHAWEH AWEHAWHAWHE";

        // Rooted in Application.persistentDataPath, while the two compound-path methods return
        // relative paths.
        var path = Path.Combine(Application.persistentDataPath, slotName + "/");
        path = Path.Combine(path, "Screenshots/");

        path = Path.Combine(path, "mySuperTxt.txt");

        Debug.Log("Writing Path To " + path);

        File.WriteAllText(path, txt);
    }
    [ContextMenu("GetCompoundPath2")]
    public string GetCompoundPath2()
    {
        var temp = Path.Combine(slotName, "Screenshots" + Path.DirectorySeparatorChar);
        var final = Path.Combine(temp, fileName);
        Debug.Log(final);

        return final;
    }
    [ContextMenu("ScreenShotsPlayerPath")]
    public void ScreenShotsPlayerPath()
    {
    }
}
