/*
 * Stores and retrieves one save record per client in the Parse class SavedData, keyed by the
 * client id with a platform prefix. SetSocialPrefix must be called first, since Load and Save
 * return null until the prefix is set. Load queries the record and leaves its outcome in the
 * shared loadingStatus and currentlyLoadedData fields. LoadViaCoroutine reads those fields once
 * the task completes and, for file-backed saves, also downloads the file. UpdateAndSave loads
 * first, then either creates a new record or overwrites the one it found.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Threading.Tasks;

using Parse;

using System.Collections.Generic;
/// <summary>
/// HasFoundUser means the record holds its data as a string. NeedToLoadFile means the record refers
/// to an uploaded file that still has to be downloaded.
/// </summary>
public enum LoadingStatus
{
    Failed,
    IsNewUser,

    HasFoundUser,
    NeedToLoadFile,
}

public class ParseWrapper : BaseBehaviour
{
    /// <summary>
    /// Load writes this field, and LoadViaCoroutine and the UpdateAndSave callback read it
    /// afterwards, so each new Load replaces the previous outcome.
    /// </summary>
    public LoadingStatus loadingStatus;

    private string gridClassName = "SavedData";
    private string clientField = "clientId";
    private string dataField = "savedata";
    private string dataFileField = "savedatafile";


    /// <summary>
    /// Holds the found record when it refers to a file; only LoadViaCoroutine reads it, to get the
    /// file's URL.
    /// </summary>
    private ParseObject currentlyLoadedObject;
    private string currentlyLoadedData;
    private string socialPrefix;


    protected static ParseWrapper _instance = null;
    public static ParseWrapper Instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject go = new GameObject("ParseWrapper");
                _instance = go.AddComponent<ParseWrapper>();
            }

            return _instance;
        }
    }

    #region Components

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Trys to load data from parse
    /// </summary>
    public Task Load(string cliendId, Action<ParseObject> callback = null)
    {
        if(socialPrefix == null)
        {
            Debug.Log("ParseWrapper: Firstly set social prefix value via calling 'SetSocialPrefix' function");
            return null;
        }

        GameService.instance.mainWorkflow.AddLogOnScreen("Parse: Start loading from parse...; ");
        // The status starts as Failed, and it stays Failed for every error except a query that
        // matched no record.
        loadingStatus = LoadingStatus.Failed;

        ParseObject result = null;
        var query = new ParseQuery<ParseObject>(gridClassName).WhereEqualTo(clientField, GetClientId(cliendId));

        return query.FirstAsync().ContinueWith(t =>
            {

            if(t.Exception != null && t.Exception is AggregateException)
            {
                foreach(var e in t.Exception.InnerExceptions)
                {
                    Debug.Log(e.ToString());
                    // An empty result arrives as an exception and is recognized only by this text
                    // in its message; it marks a first-time client.
                    if(e.ToString().Contains("No results matched the query."))
                    {
                        loadingStatus = LoadingStatus.IsNewUser;
                    }
                }

				// Task.WhenAll with no arguments is an already completed task, so Unwrap finishes
				// at once and the callback still runs after a failure, receiving null.
				return Task.WhenAll();
            }

            result = t.Result;
            loadingStatus = LoadingStatus.HasFoundUser;

            string dataOut=null;
            // A file reference takes precedence over the string field. When neither is set, the
            // status stays HasFoundUser with null data.
            if(result.ContainsKey(dataFileField) && result[dataFileField] != null)
            {
                currentlyLoadedObject = result;
                loadingStatus = LoadingStatus.NeedToLoadFile;
            }
            else if(result.ContainsKey(dataField) && result[dataField] != null)
            {
                dataOut = result[dataField].ToString();
            }
            currentlyLoadedData = dataOut;

            return Task.WhenAll();
        }).Unwrap().ContinueWith(t =>
        {
                if(callback != null)
                {
                    callback(result);
                }
        });

    }

    public IEnumerator LoadViaCoroutine(string clientId, Action<bool,string> loadCallback)
    {
        var loading = Load(clientId);

        // Polls once per frame until the query task has finished.
        while(!loading.IsCompleted)
        {
            yield return null;
        }
        // The callback's bool says whether the lookup succeeded, and its string carries the save;
        // a new user gets true with null.
        switch(loadingStatus)
        {
            case LoadingStatus.Failed:
                {
                    Debug.Log("ParseWrapper: LoadingStatus.Failed");
                    GameService.instance.mainWorkflow.AddLogOnScreen("Parse: LoadingStatus.Failed; ");
                    loadCallback(false, null);
                    break;
                }

            case LoadingStatus.IsNewUser:
                {
                    Debug.Log("ParseWrapper: LoadingStatus.IsNewUser");
                    GameService.instance.mainWorkflow.AddLogOnScreen("Parse: LoadingStatus.IsNewUser; ");
                    loadCallback(true, null);
                    break;
                }
            case LoadingStatus.HasFoundUser:
                {
                    Debug.Log("ParseWrapper: LoadingStatus.HasFoundUser");
                    GameService.instance.mainWorkflow.AddLogOnScreen("Parse: LoadingStatus.HasFoundUser; ");
                    loadCallback(true, currentlyLoadedData);
                    break;
                }
            case LoadingStatus.NeedToLoadFile:
                {
                    Debug.Log("ParseWrapper: LoadingStatus.NeedToLoadFile");
                    GameService.instance.mainWorkflow.AddLogOnScreen("Parse: LoadingStatus.NeedToLoadFile; ");
                    var dataFile = currentlyLoadedObject.Get<ParseFile>(dataFileField);
                    var www = new WWW(dataFile.Url.AbsoluteUri);
                    // Yields until the download from the file's URL completes, then passes its
                    // text on as the save.
                    yield return www;
                    loadCallback(true, www.text);
                    break;
                } 
            default: 
                {
                    Debug.Log("ParseWrapper: LoadingStatus.DefaultFailed");
                    GameService.instance.mainWorkflow.AddLogOnScreen("Parse: LoadingStatus.DefaultFailed; ");
                    loadCallback(false, null);
                    break;
                }

        }
    }

    public void UpdateAndSave(string cliendId, string dataToSave, Stream dataFileToSave = null, bool removeStringSave = false)
    {
        if(cliendId == null)
        {
            Debug.Log("ParseWrapper: No cliendId was passed.");
            return;
        }

        Load(cliendId, obj => 
            {                 
                // obj is null in both early-return cases, so only a found record reaches Save.
                if(loadingStatus == LoadingStatus.Failed)
                {
                    Debug.Log("ParseWrapper: Failed to load user's data.");
                    return;
                }

                if(loadingStatus == LoadingStatus.IsNewUser)
                {
                    // A new client gets a fresh SavedData record built by SaveAsNewUser.
                    SaveAsNewUser(cliendId, dataToSave);
                    return;
                }

                    Save(obj, cliendId, dataToSave, dataFileToSave, removeStringSave);
            });

    }

    public  Task Save(ParseObject obj, string cliendId, string dataToSave, Stream dataFileToSave = null, bool removeStringSave = false)
    {
        if(socialPrefix == null)
        {
            Debug.Log("ParseWrapper: Firstly set social prefix value via calling 'SetSocialPrefix' function");
            return null;
        }
        if(cliendId == null)
        {
            Debug.Log("ParseWrapper: No cliendId was passed.");
            return null;
        }
        // Null and empty data are both saved as an empty string.
        bool refresh = (dataToSave == null) || (dataToSave == string.Empty);

        if(refresh == true)
        {
            dataToSave = string.Empty;
        }
        byte[] bytesBuffer = Encoding.UTF8.GetBytes(dataToSave);

        // The file is uploaded before the record is saved, since the record refers to the uploaded
        // file; a failed upload saves no record, and a failure of either fails the returned task.
        var file = new ParseFile("save.txt", bytesBuffer);


        return file.SaveAsync(new Progress<ParseUploadProgressEventArgs>(e => Debug.Log("Progress:"+ e.Progress))).ContinueWith(t => 
            {
            if(t.Exception != null)
            {
                return t;
            }
            obj[clientField] = GetClientId(cliendId);
            // An empty save is stored in the string field as the word empty, while the uploaded
            // file holds zero bytes.
            obj[dataField] = (dataToSave == string.Empty)?"empty": dataToSave;
            obj[dataFileField] = file;

                return obj.SaveAsync();

        }).Unwrap().ContinueWith(t1 =>
            {
                if(t1.Exception != null)
                {
                    throw t1.Exception;
                }
                Debug.Log("Saved data-file successfully");
            });
    }

    public Task SaveAsNewUser(string cliendId, string dataToSave = null)
    {
        // A new ParseObject of the SavedData class has no id yet, so saving it creates a new
        // record.
        return Save(new ParseObject(gridClassName), cliendId, dataToSave);
    }

    public void SetSocialPrefix(SocialPlatform platform)
    {
        string prefix;
        switch(platform)
        {
            case SocialPlatform.Facebook:
                {
                    // For example, a Facebook client id 123 becomes fb_123. Other platforms use
                    // the id unchanged, and an empty prefix still counts as set.
                    prefix = "fb_";
                    break;
                }
            default:
                {
                    prefix = string.Empty;
                    break;
                }
        }


        socialPrefix = prefix;
    }

    private string GetClientId(string clientId)
    {
        return socialPrefix + clientId;
    }


    #endregion


}
