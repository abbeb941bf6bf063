/*
 * Opens the platform mail composer through IWEmailManager for three kinds of message, after Init
 * has registered the result handler. Support and tell-a-friend texts come from per-language
 * resource files, and regular expressions cut their Address, Subject and Body entries out of the
 * text. The news message uses localized strings and a fixed recipient. curType records which kind
 * is open until the handler resets it.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

class MyEmail
{
    private enum EmailType
    {
        Support,
        Friend,
        News,
        None,
    }

    private static EmailType curType;

    public static void Init()
    {
        IWEmailManager.Instance.Init();
        IWEmailManager.Instance.OnEmailEvent += OnEmailEventHandler;
    }

    private static string GetLangCode()
    {
        // Only Russian maps to its own folder; every other language falls back to the English
        // resources.
        switch(LanguageDispatcher.instance.currentLanguage)
        {
            case SystemLanguage.Russian:
                {
                    return "ru";
                }
            case SystemLanguage.English:
                {
                    return "en";
                }
            default:
                {
                    return "en";
                }
        }
    }

    public static void SendSupportMessage()
    {
        curType = EmailType.Support;

        string subj = String.Empty;
        string body = String.Empty;
        string addr = String.Empty;

        // The asset path takes the form EmailStrings/ru.lproj/support. A missing entry leaves its
        // Match unsuccessful and its value an empty string.
        TextAsset cont = Resources.Load("EmailStrings/" + GetLangCode() + ".lproj/support") as TextAsset;
        {
            Match m = Regex.Match(cont.text, "Address = \"(?<addr>[^\"]+)\";");
            addr = m.Groups["addr"].Value;
            m = Regex.Match(cont.text, "Subject = \"(?<subj>[^\"]+)\";");
            subj = m.Groups["subj"].Value;
            m = Regex.Match(cont.text, "Body = \"(?<body>[^\"]+)\";");
            body = m.Groups["body"].Value;
        }

        IWEmailManager.ShowSendMailDialog(addr,
                                          subj,
                                          body);
    }

    public static void SendFriendMessage()
    {
        curType = EmailType.Friend;

        TextAsset cont = Resources.Load("EmailStrings/" + GetLangCode() + ".lproj/tellafriend") as TextAsset;

        Match m = Regex.Match(cont.text, "Address = \"(?<addr>[^\"]+)\";");
        string addr = m.Groups["addr"].Value;
        m = Regex.Match(cont.text, "Subject = \"(?<subj>[^\"]+)\";");
        string subj = m.Groups["subj"].Value;
        // Unlike the other patterns, this body may contain quotes and newlines: it runs up to the
        // last quote-semicolon that comes before any tilde.
        m = Regex.Match(cont.text, "Body = \"(?<body>[^~]+)\";");
        string body = m.Groups["body"].Value;
        IWEmailManager.ShowSendMailDialog(addr,
                                          subj,
                                          body);
    }

    public static void SendNewsMessage()
    {
        curType = EmailType.News;

        string subj = LanguageDispatcher.instance.GetString("email_subj");
        string body = LanguageDispatcher.instance.GetString("email_mes");
        IWEmailManager.ShowSendMailDialog("support@lordano.com", 
                                          subj, 
                                          body);
    }

    private static void OnEmailEventHandler(IWEmailManager.EmailEvents emailEvents)
    {
        switch(emailEvents)
        {
            case IWEmailManager.EmailEvents.EMAIL_ERROR:
                {
                    break;
                }
            case IWEmailManager.EmailEvents.EMAIL_SENT:
                {
                    break;
                }
        }
        // Every event, whether sent, error or any other, clears the current type.
        curType = EmailType.None;
    }
}
