/*
 * Tests of the wire layer: raw framing through CommunicationLogic.Pipe, the login round trip
 * through LogicMivaTra, and parsing of a reply by LogicDorveroParameter with no socket. The login
 * test uses the CommunicationLogic and LogicConfig singletons, which the calendar tests also use.
 * The assembly attribute below turns off parallel runs, so tests never share those singletons at
 * the same moment.
 */
using System.Linq;
using System.Text;
using Dorvero.Core.Communication;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.Config;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.Library;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Core.Tests
{
    public class CommunicationTests
    {
        private static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);

        // J13: a framed request goes out with its length header; the framed reply comes back whole.
        [Fact]
        public void PipeSendsFramedRequestAndReturnsFramedReply()
        {
            using (var server = new FrameServer("\0/mess=0,0,0,20240131\t14302500,\0"))
            {
                // A separate instance, so the shared singleton is left untouched; ChangeServer
                // with true first sends a "#L" frame, which the server records without answering.
                var socket = new CommunicationLogic();
                Assert.True(socket.ChangeServer(new HostServer("127.0.0.1", server.Port), true));
                Assert.StartsWith("#L", server.NextRequest());

                // Pipe returns the reply with its length header: the 32-character payload plus 6
                // header digits gives "000038".
                var reply = Cp1252.GetString(socket.Pipe(Cp1252.GetBytes("\0/enq?=D964\tTForm2\0")));

                // The server strips the length header before recording, so the request compares
                // equal to the bare payload.
                Assert.Equal("\0/enq?=D964\tTForm2\0", server.NextRequest());
                Assert.Equal("000038\0/mess=0,0,0,20240131\t14302500,\0", reply);

                socket.SendUserId("JD");
                // The user id goes out as a fixed 16-character "*" frame padded with spaces.
                Assert.Equal("*UJD".PadRight(16), server.NextRequest());
                socket.Close();
            }
        }

        // J14: the login form reply is parsed into form 964 with its six fields, and the filled
        // form is submitted as an update carrying the fields and the cookie.
        [Fact]
        public void LoginFormIsParsedAndSubmittedWithCookie()
        {
            const string loginForm = "\0/char=28,29,30,42,88,0\0/vers=52\0/form=3,964,24,80,0,1\0(1,17,1,20,20)Company\0(0,17,24,30,30)\0(1,18,1,20,20)Password\0(0,18,24,16,16)\0(1,19,1,20,20)User\0(0,19,24,7,7)\0/mess=0,0,0,\0/cook=L1";
            const string accepted = "\0/char=28,29,30,42,88,0\0/vers=52\0/comp=1,Contoso\0/prio=1,Main\0/form=3,129,24,80,0,4\0/mess=0,0,0,\0/cook=S7";
            using (var server = new FrameServer(loginForm, accepted))
            {
                var socket = CommunicationLogic.GetInstance();
                socket.ChangeServer(new HostServer("127.0.0.1", server.Port), false);
                // Setting LGNB to 964 in the shared config is why the first request asks for D964.
                LogicConfig.GetInstance().switches.LGNB = 964;
                var mivaTra = new LogicMivaTra();
                var cookies = new System.Collections.Generic.List<string>();
                // Records every cookie change; the first change carries a null item.
                socket.CookieColliection.DorveroCookieChanged += (s, e) => cookies.Add(e.Item?.Guid);

                var login = mivaTra.InitLogin();
                Assert.Null(cookies.First());
                Assert.Equal("\0/enq?=D964\tTForm2\0/vers=52\0", server.NextRequest());
                Assert.Equal(964, login.AktivUnit.Form.Number);
                // Six fields: the three labels and the three input fields parsed from the form's
                // (row,col,...) entries.
                Assert.Equal(6, login.AktivUnit.Fields.Count);

                // Fields are addressed by row and column, which is how each value appears in the
                // submit as "(17,24)ACME".
                login.AktivUnit.Fields.UpdateField(17, 24, "ACME");
                login.AktivUnit.Fields.UpdateField(18, 24, "secret");
                login.AktivUnit.Fields.UpdateField(19, 24, "jdoe");
                var reply = mivaTra.Submit(login, SumbitType.Update, "TForm3");

                var submit = server.NextRequest();
                // The submitted form number is zero-padded to four digits.
                Assert.StartsWith("\0/form=0964,", submit);
                Assert.Contains("(17,24)ACME\0(18,24)secret\0(19,24)jdoe\0", submit);
                // The submit ends with the cookie L1 that came with the login form reply.
                Assert.EndsWith("/cook=L1", submit);
                Assert.Equal(129, reply.AktivUnit.Form.Number);
                Assert.Equal("Contoso", reply.Company.Name);
                socket.Close();
            }
        }

        // J14: list rows of a type-17 reply (the first one its description), buttons, and a
        // rollback message whose text keeps its commas.
        [Fact]
        public void ListRowsButtonsAndRollbackMessageAreParsed()
        {
            var compose = new LogicCompose { Header = new Header("/help=", "11,", 1, ",0,0") };
            // The bytes start with a six-digit header and are parsed directly, without a
            // connection.
            var reply = new LogicDorveroParameter(compose, Cp1252.GetBytes(
                "000000\0/lati=2\0/form=17,1,24,80,0,1\0()Languages\0()407\tDansk\tda\0()409\tEnglish\0" +
                "/butt=OK\u0004Save it\u0004ENTER\u00041\0/mess=0,0,1,Not,found\0/cook=L2"));

            // In a type 17 reply, the first row becomes the list's Description and not an item.
            Assert.Equal("Languages", reply.ListItems.Description);
            Assert.Equal(new[] { "407", "409" }, reply.ListItems.Select(x => x.Key));
            // The third tab-separated column is InfoValue; row 409 has no third column and gets an
            // empty string.
            Assert.Equal("da", reply.ListItems[0].InfoValue);
            Assert.Equal(string.Empty, reply.ListItems[1].InfoValue);
            Assert.Equal("ENTER", reply.AktivUnit.Buttons.Single().Action);
            Assert.True(reply.AktivUnit.Message.StopError);
            // "0,0,1,Not,found": the third value gives StopError true, and everything after it
            // stays one text, commas included.
            Assert.Equal("Not,found", reply.AktivUnit.Message.Message);
            Assert.Equal("/cook=L2", Cp1252.GetString(reply.DorveroCookie));
        }
    }
}
