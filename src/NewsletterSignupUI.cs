/*
 * Wires three optional buttons. One sends the typed API key, audience id and email to a
 * NewsletterSignupBehavior found in the scene; the other two load the configured login scene or
 * newsletter scene by name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class NewsletterSignupUI : MonoBehaviour
{
    [SerializeField] private string backScene = "LoginScene"; // Name of the login scene to return to
    [SerializeField] private string newsLetterScene = "JG_NewsLetterDemo"; // Name of the newsletter scene to open

    public TMP_InputField apiKey, audienceID, email;
    [SerializeField] Button goBack, sendEmail, goToNewsLetter;

    /// <summary>
    /// Each listener is added only when its button is assigned, so scenes holding only some of the
    /// buttons still work.
    /// </summary>
    private void Awake()
    {
        if (goBack)
        {
            goBack.onClick.AddListener(OnGoBackClicked);
        }

        if (sendEmail)
        {
            sendEmail.onClick.AddListener(OnSendEmailClicked);
        }

        if(goToNewsLetter)
        {
            goToNewsLetter.onClick.AddListener(GoToNewsLetter);
        }
    }

    void OnSendEmailClicked()
    {
        // Looks the behaviour up on every click rather than caching it, so one must exist in the
        // currently loaded scene.
        FindObjectOfType<NewsletterSignupBehavior>().SendEmail(apiKey.text, audienceID.text, email.text);

    }


    void OnGoBackClicked()
    {
        // The scene name must be in the build settings for LoadScene to find it.
        SceneManager.LoadScene(backScene);
    }

    void GoToNewsLetter()
    {
        SceneManager.LoadScene(newsLetterScene);
    }

}
