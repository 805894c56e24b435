/*
 * Each test calls static helpers of GeneralHandler or ExitMsg directly with fixed inputs and
 * checks the returned value or the header collection the helper changed, so no window, profile or
 * process is needed.
 */
using System;
using System.Collections.Specialized;
using JalriBex.Browser;
using JalriBex.Consts;
using Xilium.CefGlue;
using Xunit;

namespace JalriBex.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: the home address, the cookie header, cookie parsing,
    /// argument escaping for the launcher and the exit codes' log text.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void HomeUrlIsTheHomeHostAndInsideMeansALanguageFolder()
        {
            Assert.True(GeneralHandler.isHomeURL("http://kids-portal.example/"));
            Assert.True(GeneralHandler.isHomeURL("http://kids-portal.example/en/home", true));
            // With the second argument true, the URL must also start with a language folder, so
            // the home host with the path /home is rejected.
            Assert.False(GeneralHandler.isHomeURL("http://kids-portal.example/home", true));
            // A www prefix makes a different host, so it does not count as the home address.
            Assert.False(GeneralHandler.isHomeURL("http://www.kids-portal.example/en/"));
            // Input that is not a URL yields false rather than an exception.
            Assert.False(GeneralHandler.isHomeURL("not a url"));
        }

        [Fact]
        public void SetCookieReplacesTheNamedCookieAndKeepsTheOthers()
        {
            // Starting from an empty collection, setCookie creates the Cookie header with just the
            // one pair.
            NameValueCollection headers = new NameValueCollection();
            GeneralHandler.setCookie(headers, "REMEMBERME", "abc");
            Assert.Equal("REMEMBERME=abc", headers["Cookie"]);

            headers["Cookie"] = "a=1; REMEMBERME=old";
            GeneralHandler.setCookie(headers, "REMEMBERME", "new");
            // The replaced pair is joined with ";" and no space, so "a=1; REMEMBERME=old" becomes
            // "a=1;REMEMBERME=new".
            Assert.Equal("a=1;REMEMBERME=new", headers["Cookie"]);

            // An empty value leaves the header exactly as it was.
            GeneralHandler.setCookie(headers, "REMEMBERME", "");
            Assert.Equal("a=1;REMEMBERME=new", headers["Cookie"]);

            // The name appears here as a value and as the tail of another name, and only the exact
            // pair REMEMBERME=old may be replaced.
            headers["Cookie"] = "a=REMEMBERME; xREMEMBERME=2; REMEMBERME=old";
            GeneralHandler.setCookie(headers, "REMEMBERME", "new");
            Assert.Equal("a=REMEMBERME; xREMEMBERME=2;REMEMBERME=new", headers["Cookie"]);
        }

        [Fact]
        public void ParseCookieReadsValueExpiryPathAndHttpOnly()
        {
            // Only the middle header has exactly the wanted name, so "other" and "X-Is-Child2",
            // which shares the prefix, must both be skipped.
            CefCookie cookie = GeneralHandler.parseCookie(GeneralHandler.FillDefaults("X-Is-Child", ""),
                new[] { "other=1; path=/x", "X-Is-Child=1234; expires=Wed, 01 Jan 2031 00:00:00 GMT; Path=/en; HttpOnly", "X-Is-Child2=9; path=/y" });

            Assert.Equal("1234", cookie.Value);
            Assert.Equal("/en", cookie.Path);
            Assert.True(cookie.HttpOnly);
            // Expires is nullable, so reading the year also checks that the date was parsed.
            Assert.Equal(2031, cookie.Expires.Value.Year);
            // The matching header has no domain attribute, and the expected domain is
            // Misc.HOME_HOST.
            Assert.Equal(Misc.HOME_HOST, cookie.Domain);
        }

        [Fact]
        public void CommandLineEscapingQuotesWhatWindowsWouldSplit()
        {
            Assert.Equal("--no-border", GeneralHandler.commandLineEscaping("--no-border"));
            // A space forces surrounding quotes.
            Assert.Equal("\"a b\"", GeneralHandler.commandLineEscaping("a b"));
            // Quotes are backslash-escaped, but with no space the result is not wrapped in quotes.
            Assert.Equal("say\\\"hi\\\"", GeneralHandler.commandLineEscaping("say\"hi\""));
            // A trailing backslash is doubled inside the quotes so that it does not escape the
            // closing quote.
            Assert.Equal("\"C:\\dir x\\\\\"", GeneralHandler.commandLineEscaping("C:\\dir x\\"));
        }

        [Fact]
        public void ExitMessagesNameTheModeRequestsAndLeaveUnknownCodesEmpty()
        {
            Assert.Equal("Change mode: to Child mode", ExitMsg.Translate(1));
            Assert.Equal("Change mode: to Parent mode", ExitMsg.Translate(2));
            Assert.Equal("Unknown error", ExitMsg.Translate(-1));
            // A code with no known text gives an empty string, not null.
            Assert.Equal("", ExitMsg.Translate(137));
        }
    }
}
