/*
 * Tests the newsletter program's signup screen by typing into its fields, clicking Send and
 * reading the Result label, then checking the members the mailing-list server holds for the
 * program's audience. Each test starts the program anew, and the server is disposed afterwards.
 */
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The newsletter program: the signup screen posting to the mailing-list stand-in.</summary>
    public class NewsletterTests : EngineTest
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts the program fresh.
        /// </summary>
        public NewsletterTests() => Programs.Start("newsletter");

        public override void Dispose()
        {
            NewsletterProgram.Server.Dispose();
            base.Dispose();
        }

        /// <summary>Sends what the fields hold, then runs frames until the result text changes (5 s at most).</summary>
        static string Send(string email)
        {
            Commands.Execute("type Email " + email);
            var result = GameObject.Find("Result").GetComponent<TextMeshProUGUI>();
            // Cleared so the loop can tell when a new result arrives; if none comes, Send returns
            // "".
            result.text = "";
            Commands.Execute("click Send");
            for (int i = 0; i < 300 && result.text == ""; i++) Engine.Step(Commands.FrameTime);
            return result.text;
        }

        [Fact]
        public void SignupStoresTheAddressAndARepeatedAddressFails()
        {
            Assert.StartsWith("MailChimp — Subscribe success 200", Send("ada@example.com"));
            Assert.Equal(new[] { "ada@example.com" }, NewsletterProgram.Server.Members(NewsletterProgram.AudienceId));

            // The same address in other letter case is refused with 400 and no second member is
            // stored.
            var again = Send("Ada@Example.com");
            Assert.StartsWith("MailChimp — Subscribe error 400", again);
            Assert.Contains("Member Exists", again);
            Assert.Single(NewsletterProgram.Server.Members(NewsletterProgram.AudienceId));
        }

        [Fact]
        public void BadKeysAndAddressesFailAndAServerThatIsDownIsANetworkError()
        {
            Commands.Execute("type ApiKey nodash");
            // A key without a dash fails its format check before any request is sent.
            Assert.Equal("MailChimp — Invalid API Key format", Send("bo@example.com"));
            Commands.Execute("type ApiKey wrong-us21");
            // A key of the right shape but wrong value is refused by the server with 401.
            Assert.StartsWith("MailChimp — Subscribe error 401", Send("bo@example.com"));
            Commands.Execute("type ApiKey " + NewsletterProgram.ApiKey);
            Assert.Equal("MailChimp - Invalid Email", Send("bo.example.com"));
            Assert.Empty(NewsletterProgram.Server.Members(NewsletterProgram.AudienceId));

            // With the server disposed, the request cannot connect and the screen reports a
            // network error.
            NewsletterProgram.Server.Dispose();
            Assert.StartsWith("MailChimp — Network error", Send("bo@example.com"));
        }
    }
}
