using MailingList;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The newsletter signup (NewsletterSignupUI, NewsletterSignupBehavior, WebRequestsExtentions):
    /// its scene JG_NewsLetterDemo holds the key, audience and email fields, the send and back
    /// buttons and a result text; LoginScene holds the button that opens it again. The mailing-list
    /// service is the stand-in in stubs/MailingList, started here on a free port of 127.0.0.1, and
    /// the code's URL setting points at it.
    /// </summary>
    public static class NewsletterProgram
    {
        public const string FirstScene = "JG_NewsLetterDemo", LoginScene = "LoginScene";
        /// <summary>The key and audience the stand-in serves; the scene's fields come filled with them.</summary>
        public const string ApiKey = "0f1e2d3c4b5a69788796a5b4c3d2e1f0-us21", AudienceId = "a1b2c3d4e5";

        public static MailingListServer Server { get; private set; }

        public static void Start()
        {
            Server?.Dispose();
            Server = new MailingListServer(ApiKey, AudienceId);
            WebRequestsExtentions.chimpURLFormat = Server.BaseUrl + "{0}/3.0/lists/{1}/members";

            Engine.RegisterScene(FirstScene, BuildSignup);
            Engine.RegisterScene(LoginScene, BuildLogin);
            Engine.LoadScene(FirstScene);
        }

        static void BuildSignup()
        {
            var behaviour = new GameObject("NewsletterSignup").AddComponent<NewsletterSignupBehavior>();
            var ui = new GameObject("NewsletterSignupUI").AddComponent<NewsletterSignupUI>();
            ui.apiKey = Field("ApiKey", ApiKey);
            ui.audienceID = Field("AudienceID", AudienceId);
            ui.email = Field("Email", "");
            Engine.SetField(ui, "sendEmail", new GameObject("Send").AddComponent<Button>());
            Engine.SetField(ui, "goBack", new GameObject("Back").AddComponent<Button>());

            // The result text listens to both events, as the scene's listeners did.
            var result = new GameObject("Result").AddComponent<TextMeshProUGUI>();
            behaviour.onSuccess.AddListener(s => result.text = s);
            behaviour.onFailed.AddListener(s => result.text = s);
        }

        static void BuildLogin()
        {
            var ui = new GameObject("NewsletterSignupUI").AddComponent<NewsletterSignupUI>();
            Engine.SetField(ui, "goToNewsLetter", new GameObject("Newsletter").AddComponent<Button>());
        }

        static TMP_InputField Field(string name, string text)
        {
            var field = new GameObject(name).AddComponent<TMP_InputField>();
            field.text = text;
            return field;
        }
    }
}
