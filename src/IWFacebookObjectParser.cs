/*
 * Turns Facebook Graph replies parsed by MiniJSON into IWFacebookUserEntity values.
 * GetObjectFromJson is the shared lookup: it follows a dot-separated key path through nested
 * Dictionary or Hashtable objects and returns null wherever the path breaks. GetUsersFromJson
 * reads a list of users from the reply's "data" array, and GetUserFromJson reads a single user.
 * Both copy the same five fields and mark each user as installed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Prime31;

[Serializable]
public struct IWFacebookUserEntity {
    /// <summary>
    /// Built from fullName plus avatarURL rather than from id; for example, "Ann" and "a.jpg" give
    /// "Anna.jpg".
    /// </summary>
    public string uid {
        get {
            return (fullName + avatarURL).ToString();
        }
    }
    public string nickName;
    public string id;
    public string avatarURL;
    public string country;
    public bool installed;
    public long score;
    public int level;
    public int gameProgress;
    public bool isAvatarSilhouette;
    public string fullName;
    public bool isPlayingGame;
    
    /// <summary>
    /// The parsers below use the parameterless new, which skips this constructor, so their users
    /// keep country null, isPlayingGame false and a fullName taken only from "name".
    /// </summary>
    public IWFacebookUserEntity(string _nickname, string _id, string _avatarUrl, bool _installed = false) {
        nickName = _nickname;
        id = _id;
        avatarURL = _avatarUrl;
        score = 0;
        country = string.Empty;
        installed = _installed;
        level = 0;
        gameProgress = 0;
        isAvatarSilhouette = true;
        isPlayingGame = true;
        fullName = nickName;
    }
}

public class IWFacebookObjectParser{
    public IWFacebookObjectParser(){
        
    }
    
    /// <summary>
    /// Each key in the path descends one level. For example, "picture.data.url" reads picture, then
    /// data, then url, and returns null as soon as any of these keys is missing.
    /// </summary>
    public static object GetObjectFromJson(string path, object objectData) {
        if(objectData is Dictionary<string,object> || objectData is Hashtable) {
            string[] pathArr = path.Split(new char[]{'.'} );
            object tmpO = objectData;
            
            // A missing key gives null.
            foreach(string key in pathArr) {
                if(tmpO is Dictionary<string, object>) {
                    Dictionary<string, object> tmpD = tmpO as Dictionary<string, object>;
                    if(!tmpD.ContainsKey(key)) {
                        return null;
                    }
                    tmpO = tmpD[key];
                }
                else if(tmpO is Hashtable) {
                    Hashtable tmpD = tmpO as Hashtable;
                    if(!tmpD.ContainsKey(key)) {
                        return null;
                    }
                    tmpO = tmpD[key];
                }
                else {
                    Debug.LogWarning("error in json path");
                    Debug.LogWarning(path);
                    Utils.logObject(objectData);
                    return null;
                }
            }
            return tmpO;
        } else {
            Debug.Log("object format parse facebook!");
            Utils.logObject(objectData);
        }
        return null;
    }
    
    public static List<IWFacebookUserEntity> GetUsersFromJson(string json) {
        List<IWFacebookUserEntity> users = new List<IWFacebookUserEntity>();

        object dict = Json.Deserialize(json);
        object t = GetObjectFromJson("data", dict);
        
        
        IList users_arr;
        
        // Anything other than a list under "data" returns the empty list; this includes a missing
        // key.
        if(t is List<object>) {
            users_arr = t as List<object>;
            
        } else if(t is ArrayList) {
            users_arr = t as ArrayList;
            
        }else {
            Debug.Log("is not array list");
            return users;
        }
        
        // An element that is not an object makes each lookup log and return null, which gives a
        // user with empty strings.
        for(int i = 0; i <users_arr.Count; i++ ) {
            IWFacebookUserEntity user;
            user = new IWFacebookUserEntity();
            // Convert.ToString turns a missing field's null into an empty string, so absent fields
            // read as "" and not null.
            user.id = Convert.ToString(GetObjectFromJson("id", users_arr[i]));
            user.nickName = Convert.ToString(GetObjectFromJson("first_name", users_arr[i]));
            user.fullName = Convert.ToString(GetObjectFromJson("name", users_arr[i]));
            user.avatarURL = Convert.ToString(GetObjectFromJson("picture.data.url", users_arr[i]));
            user.installed = true;
            // Convert.ToBoolean takes a bool, or parses the text form "True" or "False" in any letter
            // case; a missing value is false.
            user.isAvatarSilhouette = Convert.ToBoolean( GetObjectFromJson("picture.data.is_silhouette", users_arr[i]) );
            users.Add(user);
        }
        return users;
    }
    
    public static IWFacebookUserEntity GetUserFromJson(string json) {
        IWFacebookUserEntity user;
        user = new IWFacebookUserEntity();
        object dict = Json.Deserialize(json);
        // The user is the reply's "data" where it has one, else the reply itself (as a Graph user
        // lookup answers).
        object t = GetObjectFromJson("data", dict) ?? dict;
        // The cast needs the user to be a Dictionary<string,object>; a Hashtable there throws
        // InvalidCastException.
        Dictionary<string,object> user_dict = (Dictionary<string,object>)t;
        
       
        user.id = Convert.ToString(GetObjectFromJson("id", user_dict));
        user.nickName = Convert.ToString(GetObjectFromJson("first_name", user_dict));
        user.fullName = Convert.ToString(GetObjectFromJson("name", user_dict));
        user.avatarURL = Convert.ToString(GetObjectFromJson("picture.data.url", user_dict));
        user.installed = true;
        user.isAvatarSilhouette = Convert.ToBoolean( GetObjectFromJson("picture.data.is_silhouette", user_dict) );
        
        
        return user;
        
    }
}
