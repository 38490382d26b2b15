/*
 * Saves and loads string-keyed dictionaries as indented JSON, using one main file plus a set of
 * backup files. Paths, stream use and text/bytes mode all come from a SaveSystemPathFinderProfile.
 * A write goes to the main file first, and the same text goes to every backup only when the main
 * file reads back as a JSON object. A read checks the main file and can restore it from the first
 * good backup, which rewrites the main file and all backups, before reading it again. JToObject
 * turns the loosely typed values that Json.NET leaves in such dictionaries into a requested type.
 */
using JG_Lib.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace JG_Lib.Saving
{
    [System.Serializable]
    public struct ReadOperationResult
    {
        /// <summary>
        /// Raw text as read; in bytes mode this is the UTF-8 decoding of bytes, so both fields are
        /// filled in every mode.
        /// </summary>
        public string txt;
        public byte[] bytes;
        public WritableDataType writableDataType;
        /// <summary>
        /// Private, so callers reach it through GetData; a default result leaves it null.
        /// </summary>
        Dictionary<string,object> data;

        /// <summary>
        /// Set only by Setup, so default(ReadOperationResult), which FileSaver returns on every
        /// failed read, reads as false.
        /// </summary>
        public bool isSuccessOperation;

        public DataOperationResultType ResultType => DataOperationResultType.Read;

        /// <summary>
        /// Never returns null: a result with no dictionary hands back a new empty one and stores it
        /// in this struct copy.
        /// </summary>
        public Dictionary<string, object> GetData()
        {
            if (data == null)
                return data = new Dictionary<string, object>();
            return data;
        }

        /// <summary>
        /// Every success path goes through here, which is what flips isSuccessOperation to true.
        /// </summary>
        public void Setup(string txt, byte[] bytes, Dictionary<string,object> data, WritableDataType writableDataType)
        {
            this.txt = txt;
            this.bytes = bytes;
            this.data = data;
            this.writableDataType = writableDataType;
            this.isSuccessOperation = true;
        }
    }

    [System.Serializable]
    public struct WriteOperationResult
    {
        public string txt;
        public byte[] bytes;

        /// <summary>
        /// Records which mode (text or bytes) the write used.
        /// </summary>
        public WritableDataType writableData;

        /// <summary>
        /// False on default(WriteOperationResult), which WriteTxtToFileObj returns when any part of
        /// a write throws.
        /// </summary>
        public bool isSuccessOperation;

        public DataOperationResultType resultType => DataOperationResultType.Write;

        /// <summary>
        /// Called only after a file was fully written, so a result with isSuccessOperation true
        /// always carries the text and its UTF-8 bytes.
        /// </summary>
        public void Setup(string txt, byte[] bytes, WritableDataType writableData)
        {
            this.txt = txt;
            this.bytes = bytes;
            this.writableData = writableData;
            this.isSuccessOperation = true;
        }
    }

    public static class FileSaver
    {
        /// <summary>
        /// Channel name passed to every JG_Debugger log call in this class.
        /// </summary>
        public const string debuggerChannel = "Saving";

        #region Debuggers

        /// <summary>
        /// Writes straight to an absolute path with no directory creation, backups or read-back
        /// check; exceptions reach the caller, so it returns true whenever it returns at all.
        /// </summary>
        public static bool WriteToFileDebug(string fullFilePath, Dictionary<string, object> data)
        {
            string json = JsonConvert.SerializeObject(data, Formatting.Indented);
            System.IO.File.WriteAllText(fullFilePath, json);
            return true;
        }
        /// <summary>
        /// No existence check or recovery: a missing file or non-object JSON throws to the caller.
        /// </summary>
        public static Dictionary<string, object> ReadDataOfFileDebug(string fullFilePath)
        {
            var json = File.ReadAllText(fullFilePath);
            var dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            return dict;
        }
        #endregion


        #region APIS

        /// <summary>
        /// Returns false and a default writeResult if writing the main file or any backup throws.
        /// </summary>
        public static bool WriteDataToFileObj(string fileName, Dictionary<string, object> data, SaveSystemPathFinderProfile file, out WriteOperationResult writeResult)
        {
            var txt = JsonConvert.SerializeObject(data, Formatting.Indented);
            return WriteTxtToFileObj(fileName, txt, file, out writeResult);
        }
        /// <summary>
        /// Runs validation with auto-fix on and drops the validity, so failure shows only as
        /// isSuccessOperation false; a read may therefore rewrite the main file and backups.
        /// </summary>
        public static ReadOperationResult ReadFileObj(string fileName, SaveSystemPathFinderProfile file)
        {
            var validity = ValidateFileObj(fileName, file, true, out var result);
            return result;
        }
        #region Validation APIS

        /// <summary>
        /// Example: main corrupt, backup 0 missing, backup 1 good: FixCorruption rewrites the main
        /// file and all backups from backup 1's text and returns Good, and the main file is then
        /// read again.
        /// </summary>
        public static DataValidity ValidateFileObj(string fileName, SaveSystemPathFinderProfile file, bool autoFixCorruption,  out ReadOperationResult validationResult)
        {
            var validity = IsDataValidInPath(file.GetFilePath(fileName), file.UsesStreams, file.GetWriteMode, out validationResult);
            if (validity == DataValidity.Good)
                return validity;

            if (autoFixCorruption && validity != DataValidity.Good)
            {
                // Repair is tried for DoesNotExist too, not only Empty or Corrupt, so a slot with
                // no main file but a good backup is brought back.
                validity = FixCorruption(fileName, validity, file, out var writeResult);
                if (validity == DataValidity.Good)
                    validity = IsDataValidInPath(file.GetFilePath(fileName), file.UsesStreams, file.GetWriteMode, out validationResult);
            }
            // Any non-Good outcome hands back a default result, so callers never get partial text
            // or data.
            if(validity != DataValidity.Good)
                validationResult = default(ReadOperationResult);
            return validity;
        }
        #endregion
        #region WriteData

        /// <summary>
        /// Backups get the same text passed in, not a copy of the file on disk; with a profile of
        /// three backups, indices 0, 1 and 2 are each written.
        /// </summary>
        static bool WriteTxtToFileObj(string fileName, string txt, SaveSystemPathFinderProfile file,out WriteOperationResult writeResult)
        {
            writeResult = default(WriteOperationResult);
            var succeed = true;
            try
            {
                //write main file
                writeResult = WriteTxtToPath(file.GetFilePath(fileName), file.UsesStreams, txt, file.GetWriteMode);
                //only if data is valid do we send to backup
                var isMainFileValid = IsDataValidInPath(file.GetFilePath(fileName), file.UsesStreams, file.GetWriteMode, out var goodData);
                // A main file that does not read back as Good leaves the old backups untouched, so
                // they remain usable for FixCorruption.
                if (isMainFileValid == DataValidity.Good)
                {
                    for (int i = 0; i < file.GetMaxBackupsCount; i++)
                    {
                        WriteTxtToPath(file.GetBackupFilePath(i, fileName), file.UsesStreams, txt, file.GetWriteMode);
                    }
                }
            }
            catch (Exception e)
            {
                succeed = false;
                Debug.LogWarning("there was an error writing the data to file :: " + file.GetFilePath(fileName) + " :: " + e.Message);
            }
            // The main-file result from inside the try is discarded if a later backup write threw.
            if (!succeed)
                writeResult = default(WriteOperationResult);
            return succeed;
        }

        //returns if last validity status
        static DataValidity FixCorruption(string fileName, DataValidity mainFileValidity, SaveSystemPathFinderProfile file, out WriteOperationResult goodData)
        {
            // Backups are scanned in index order, and the first Good one is written back through
            // WriteTxtToFileObj to the main file and every backup; mainFileValidity only chooses
            // the log message, and DoesNotExist logs none.
            DataValidity validity = DataValidity.DoesNotExist;
            for (int i = 0; i < file.GetMaxBackupsCount; i++)
            {
                validity = IsDataValidInPath(file.GetBackupFilePath(i, fileName), file.UsesStreams, file.GetWriteMode, out var readResult);
                if (validity == DataValidity.Good)
                {
                    if (mainFileValidity == DataValidity.Corrupt)
                        JG_Lib.Utility.JG_Debugger.LogWarning($"Data was corrupt, but backup was found, refixing main file and refreshing backups",debuggerChannel);
                    else if (mainFileValidity == DataValidity.Empty)
                        JG_Lib.Utility.JG_Debugger.LogWarning($"main file was empty, but backups were found, fixing corruption",debuggerChannel);
                    WriteTxtToFileObj(fileName, readResult.txt, file, out goodData);
                    // Returns Good even if that rewrite returned false; the caller's second read
                    // of the main file decides the final answer.
                    return validity;
                }
            }
            // With no good backup, the returned validity is that of the last backup checked, or
            // DoesNotExist when the profile has zero backups.
            goodData = default(WriteOperationResult);
            return validity;
        }
        #endregion

        #region General Utils
        /// <summary>
        /// Checks run in order: existence, non-zero length, then a full read and parse; any
        /// exception from reading or from deserializing into a dictionary, such as a JSON array,
        /// counts as Corrupt.
        /// </summary>
        static DataValidity IsDataValidInPath(string txtFilePath, bool usesStream, WritableDataType writableData, out ReadOperationResult goodRes)
        {
            goodRes = default(ReadOperationResult);
            // A missing directory also counts as DoesNotExist.
            if (!DoesTextExist(txtFilePath))
            {
                JG_Lib.Utility.JG_Debugger.Log($"File Does Not Exist :: " + txtFilePath, debuggerChannel);
                return DataValidity.DoesNotExist;
            }

            // Only a zero-byte file is Empty here; other unparseable content falls through to the
            // Corrupt check.
            if (!TxtExistsAndIsFilled(txtFilePath))
            {
                JG_Lib.Utility.JG_Debugger.Log($"File Is Empty :: " + txtFilePath,debuggerChannel);
                return DataValidity.Empty;
            }


            try
            {
                goodRes = GetDataFromPath(txtFilePath, usesStream, writableData);
            }
            catch (Exception e)
            {
                goodRes = default(ReadOperationResult);
                JG_Lib.Utility.JG_Debugger.LogWarning($"Data In " + txtFilePath + " :: was corrupted :: " + e.Message,debuggerChannel);
                return DataValidity.Corrupt;
            }
            JG_Lib.Utility.JG_Debugger.Log($"Data Is Good In " + txtFilePath, debuggerChannel);
            return DataValidity.Good;

        }

        /// <summary>
        /// Exceptions (permissions, bad path) are not caught here; WriteTxtToFileObj catches them
        /// and reports the whole write as failed.
        /// </summary>
        static WriteOperationResult WriteTxtToPath(string txtFilePath, bool useStream, string txt, WritableDataType writeMode)
        {
            // create directory if it doesn't exist
            var directory = System.IO.Path.GetDirectoryName(txtFilePath);
            // Bytes are computed in text mode too, so the returned result always carries both
            // forms.
            var bytes = Encoding.UTF8.GetBytes(txt);

            if (!System.IO.Directory.Exists(directory))
                System.IO.Directory.CreateDirectory(directory);

            //write data

            if (!useStream)
            {
                // All four mode combinations produce the same UTF-8 content; File.WriteAllText,
                // StreamWriter and FileMode.Create each replace any existing file.
                if (writeMode == WritableDataType.Bytes)
                    System.IO.File.WriteAllBytes(txtFilePath, bytes);
                else
                    System.IO.File.WriteAllText(txtFilePath, txt);
            }
            else
            {
                if (writeMode == WritableDataType.Bytes)
                {
                    using (var stream = System.IO.File.Open(txtFilePath,System.IO.FileMode.Create))
                    {
                        stream.Write(bytes,0,bytes.Length);
                    }
                }
                else
                {
                    using (StreamWriter writer = new StreamWriter(txtFilePath))
                    {
                        writer.Write(txt);
                    }
                }
            }

            var newResult = new WriteOperationResult();
            newResult.Setup(txt, bytes, writeMode);
            return newResult;
        }

        /// <summary>
        /// Exceptions from reading or from Json.NET propagate on purpose; IsDataValidInPath turns
        /// them into Corrupt.
        /// </summary>
        static ReadOperationResult GetDataFromPath(string txtFilePath, bool usesStream, WritableDataType writableData)
        {
            var dataToLoad = new Dictionary<string, object>();
            string text = "";
            byte[] bytes = null;
            if (!usesStream)
            {
                if (writableData == WritableDataType.Bytes)
                {
                    bytes = File.ReadAllBytes(txtFilePath);
                    text = System.Text.Encoding.UTF8.GetString(bytes);
                    dataToLoad = JsonConvert.DeserializeObject<Dictionary<string, object>>(text);
                }
                else
                {
                    text = System.IO.File.ReadAllText(txtFilePath);
                    bytes = Encoding.UTF8.GetBytes(text);
                    dataToLoad = JsonConvert.DeserializeObject<Dictionary<string, object>>(text);
                }
            }
            else
            {
                if (writableData == WritableDataType.Bytes)
                {
                    using (FileStream stream = File.Open(txtFilePath, FileMode.Open)) 
                    { 
                        bytes = new byte[stream.Length];
                        stream.Read(bytes, 0, bytes.Length);
                        text = System.Text.Encoding.UTF8.GetString(bytes);
                        dataToLoad = JsonConvert.DeserializeObject<Dictionary<string, object>>(text);
                    }
                }
                else
                {
                    using (StreamReader reader = new StreamReader(txtFilePath))
                    {
                        text = reader.ReadToEnd();
                        bytes = Encoding.UTF8.GetBytes(text);
                        dataToLoad = JsonConvert.DeserializeObject<Dictionary<string, object>>(text);
                    }
                }
            }
            var result = new ReadOperationResult();
            result.Setup(text, bytes, dataToLoad, writableData);
            return result;
        }

        #endregion
        #endregion

        #region Operation prep

        /// <summary>
        /// Backups are kept unless asked for, so a later validated read can restore the deleted
        /// main file from them.
        /// </summary>
        public static void DeleteFile(string fileName, SaveSystemPathFinderProfile file, bool includeBackups = false)
        {
            var mainPath = file.GetFilePath(fileName);
            DeleteFileInPath(mainPath);
            if (includeBackups)
            {
                for (int i = 0; i < file.GetMaxBackupsCount; i++)
                {
                    DeleteFileInPath(file.GetBackupFilePath(i, fileName));
                }
            }


        }
        /// <summary>
        /// Missing directories or files are skipped silently, so deleting twice is harmless.
        /// </summary>
        static void DeleteFileInPath(string txtFilePath)
        {
            if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(txtFilePath)))
            {
                if (System.IO.File.Exists(txtFilePath))
                {
                    JG_Lib.Utility.JG_Debugger.Log($"Deleted File " + txtFilePath, debuggerChannel);
                    System.IO.File.Delete(txtFilePath);
                }
            }
        }

        /// <summary>
        /// Does not repair anything; it only reports whether some file for this name has content.
        /// </summary>
        public static bool FileExistsAndIsFilled(string fileName, SaveSystemPathFinderProfile file, bool checkValidity)
        {
            var mainFilePath = file.GetFilePath(fileName);

            //is main profile filled
            bool result = TxtExistsAndIsFilled(mainFilePath);
            // A non-empty main file alone decides the answer: with checkValidity, a corrupt main
            // returns false even if a backup is good.
            if (result)
            {

                if (checkValidity)
                    return IsDataValidInPath(mainFilePath, file.UsesStreams, file.GetWriteMode, out var r) == DataValidity.Good;
                else
                    return true;
            }

            //if back up profiles are filled
            for (int i = 0; i < file.GetMaxBackupsCount; i++)
            {
                var path = file.GetBackupFilePath(i, fileName);
                result = TxtExistsAndIsFilled(path);
                if (result)
                {
                    if (checkValidity)
                        return IsDataValidInPath(path, file.UsesStreams, file.GetWriteMode, out var r) == DataValidity.Good;
                    else
                        return true;
                }
            }
            // Reached only when nothing is filled, so this is false.
            return result;

        }

        /// <summary>
        /// Checks a bare name, not a path: "Slot_0" passes, while "Slot/0", blank or
        /// whitespace-only names fail.
        /// </summary>
        public static bool IsValidFileName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName)) return false;
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return false;
            return true;
        }
        static bool DoesTextExist(string txtFilePath)
        {
            return System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(txtFilePath)) && System.IO.File.Exists(txtFilePath);
        }

        /// <summary>
        /// Length is in bytes, so any non-empty file passes, even one holding only whitespace.
        /// </summary>
        static bool TxtExistsAndIsFilled(string txtFilePath)
        {
            if (!DoesTextExist(txtFilePath))
                return false;

            FileInfo info = new FileInfo(txtFilePath);

            return info.Exists && info.Length > 0;
        }



        #endregion

        #region DataResolvers
        /// <summary>
        /// Tries in order: null gives default with a warning, an exact runtime type is cast, then
        /// string/bool/int/float conversion, then byte[], then JSON deserialization of
        /// o.ToString(). Example: a Json.NET long 5 requested as int misses the exact-type check,
        /// and GetInt parses "5" to 5.
        /// </summary>
        public static T JToObject<T>(object o)
        {
            if (o == null)
            {
                Debug.LogWarning("trying To JToObject a null " + o);
                return default;
            }

            if (typeof(T) == o.GetType())
            {
                return (T)o;
            }

            //do this for bool, float, int, and string
            if (typeof(T) == typeof(string) || typeof(T) == typeof(bool) || typeof(T) == typeof(int) || typeof(T) == typeof(float))
            {
                var r = GetBaseTypeSafe<T>(o);
                // Null means the quick conversion threw, so the value falls through to the JSON
                // path.
                if (r != null)
                    return (T)r;
            }

            if(typeof(T) == typeof(byte[]))
            {
                // A non-string, or an empty string, goes through ToString first; text that is not
                // valid base64 is taken as raw UTF-8 bytes instead.
                var s = o as string;
                if (string.IsNullOrEmpty(s))
                    s = o.ToString();
                byte[] btes = null;
                try
                {
                    btes = System.Convert.FromBase64String(s);
                }
                catch(Exception e) 
                { 
                    btes = System.Text.Encoding.UTF8.GetBytes(s);
                    JG_Lib.Utility.JG_Debugger.LogWarning($"Tried to Deserialize byte[] using base64 but failed, falling back to UTF8 " + e.Message);
                }

                return (T)(object)btes;
            }

            try
            {
                // Handles nested objects and arrays, which Json.NET leaves as JObject or JArray
                // inside a Dictionary<string, object>; their ToString is their JSON.
                T result = JsonConvert.DeserializeObject<T>(o.ToString());
                return result;
            }
            catch(Exception e)
            {
                Debug.Log("Failed With DeserialzieObject falling back to DeserializeAnonymusType " + e.Message);
            }

            // If this second attempt also throws, the exception reaches the caller.
            return JsonConvert.DeserializeAnonymousType(o.ToString(), default(T));
        }
        /// <summary>
        /// Returns the boxed converted value, or null when the matching conversion throws; only the
        /// branch for T's own type runs, so each cast to T holds.
        /// </summary>
        static object GetBaseTypeSafe<T>(object o)
        {
            if (typeof(T) == typeof(string))
            {
                try
                {
                    return (T)GetString(o);
                }
                catch (Exception e) 
                {
                    Debug.Log("Failed To Convert String, Falling Back To Json Lib Deserializers " + e.Message);
                }
            }
            if (typeof(T) == typeof(bool))
            {
                try
                {
                    return (T)GetBool(o);
                }
                catch (Exception e)
                {
                    Debug.Log("Failed To Convert bool, Falling Back To Json Lib Deserializers " + e.Message);
                }
            }
            if (typeof(T) == typeof(int))
            {
                try
                {
                    return (T)GetInt(o);
                }
                catch (Exception e)
                {
                    Debug.Log("Failed To Convert int, Falling Back To Json Lib Deserializers " + e.Message);
                }
            }
            if (typeof(T) == typeof(float))
            {
                try
                {
                    return (T)GetFloat(o);
                }
                catch (Exception e)
                {
                    Debug.Log("Failed To Convert Float, Falling Back To Json Lib Deserializers " + e.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Feeds the TryParse calls below with the value's text form.
        /// </summary>
        static string GetCastableString(object o)
        {
            if (o.GetType() == typeof(string))
                return (string)o;
            else
                return o.ToString();
        }
        static object GetString(object o)
        {
            if (o.GetType() == typeof(string))
                return (string)o;
            else
                return (string)System.Convert.ChangeType(o, typeof(string));
        }
        /// <summary>
        /// Example: double 2.0 gives "2", which parses to 2f; a value with no numeric text falls to
        /// Convert.ChangeType, which throws for unconvertible types.
        /// </summary>
        static object GetFloat(object o)
        {
            if (o.GetType() == typeof(float))
                return (float)o;

            float f;
            if (float.TryParse(GetCastableString(o), out f))
                return f;
            else
                return (float)System.Convert.ChangeType(o, typeof(float));
        }
        /// <summary>
        /// Example: double 3.0 gives "3", which parses to 3; double 2.7 gives "2.7", which fails
        /// int.TryParse, so Convert.ChangeType rounds it to 3.
        /// </summary>
        static object GetInt(object o)
        {
            if (o.GetType() == typeof(int))
                return (int)o;

            int f;
            if (int.TryParse(GetCastableString(o), out f))
                return f;
            else
                return (int)System.Convert.ChangeType(o, typeof(int));
        }
        /// <summary>
        /// "True" or "false" parse in any case; long 1 gives "1", which fails bool.TryParse, and
        /// Convert.ChangeType then turns the nonzero value into true.
        /// </summary>
        static object GetBool(object o)
        {
            if (o.GetType() == typeof(bool))
                return (bool)o;

            bool f;
            if (bool.TryParse(GetCastableString(o), out f))
                return f;
            else
                return (bool)System.Convert.ChangeType(o, typeof(bool));
        }
        #endregion
    }

}
