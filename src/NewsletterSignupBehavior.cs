/*
 * Holds Mailchimp credentials, an email and tags, set in the Inspector or by the SendEmail
 * overloads, and forwards them to WebRequestsExtentions.SendEmailToChimp. The helper's result
 * strings are relayed to the onSuccess or onFailed UnityEvents. Each overload overwrites the
 * stored fields it receives before subscribing, so later calls reuse them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A concrete serializable subclass, so a string-carrying UnityEvent can be wired up in the
/// Inspector.
/// </summary>
[Serializable]
public class MailChimpEvent : UnityEvent<string>
{ }
public class NewsletterSignupBehavior : MonoBehaviour
{
    [Header("CoreSettings")]
    [SerializeField] private string apiKey = "";
    [SerializeField] private string audienceID = "";
    [Tooltip("Assigned by code, or used as is for editor scripts")]
    [SerializeField] private string email = "";
    [SerializeField] private string[] subscriberTags = new string[] { };

    [Header("Events")]
    public MailChimpEvent onSuccess = new MailChimpEvent();
    public MailChimpEvent onFailed = new MailChimpEvent();

    /// <summary>
    /// Passes this component as coroutine host; deactivating or destroying its GameObject stops a
    /// pending request.
    /// </summary>
    public void Subscribe()
    {
        WebRequestsExtentions.SendEmailToChimp(this, email, subscriberTags, apiKey, audienceID, PlaySucceedEvent, PlayFailEvent);
    }
    public void SendEmail(string apiKey, string audienceID, string email)
    {
        this.email = email;
        this.apiKey = apiKey;
        this.audienceID = audienceID;

        Subscribe();
    }

    public void SendEmail(string email)
    {
        this.email = email;
        Subscribe();
    }


    void PlayFailEvent(string s)
    {
        onFailed?.Invoke(s);
    }

    void PlaySucceedEvent(string s)
    {
        onSuccess?.Invoke(s);
    }


    public void SendEmail()
    {
        Subscribe();
    }
}
