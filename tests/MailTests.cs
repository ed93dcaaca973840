using System.IO;
using Xunit;
using ZALDENO;

namespace Tests
{
    /// <summary>E-mail through the library's mailbox settings to a real SMTP server (aiosmtpd), read back from what it received.</summary>
    public class MailTests
    {
        static MailBox Box(Smtp smtp, string parentId, eMailBoxFor boxFor, string email, string password = "secret", string bcc = null) =>
            new MailBox { eMailBoxFor = (int)boxFor, ParentId = parentId, Email = email, Password = password, Host = "127.0.0.1", Port = smtp.Port, IsUseSSL = false, BCC = bcc };

        [Fact]
        public void SendMailGoesOutThroughTheClientsMailbox()
        {
            using (new Db())
            using (var smtp = new Smtp())
            {
                DX.Insert(Box(smtp, "101", eMailBoxFor.Personal, "office@demotraders.example", bcc: "audit@demotraders.example"));
                string a = Path.GetTempFileName(), b = Path.GetTempFileName(), err = "";
                File.WriteAllText(a, "statement");
                File.WriteAllText(b, "ledger");

                Assert.True(BU.SendMail("ravi@sharmaent.example, suresh@karretail.example", "Statement for April", "<b>Dear customer</b>", a + "#" + b, true, ref err, "101", eMailBoxFor.Personal, "manish@patelsup.example"), err);
                string mail = Assert.Single(smtp.Mails);
                Assert.Contains("From: office@demotraders.example", mail);
                Assert.Contains("To: ravi@sharmaent.example, suresh@karretail.example", mail);
                // no CC set on the mailbox: the sender gets a copy, besides the caller's CC
                Assert.Contains("Cc: office@demotraders.example, manish@patelsup.example", mail);
                Assert.Contains("audit@demotraders.example", mail.Substring(mail.IndexOf("X-RcptTo:")).Split('\n')[0]);
                Assert.Contains("Subject: Statement for April", mail);
                Assert.Contains("filename=" + Path.GetFileName(a), mail);
                Assert.Contains("filename=" + Path.GetFileName(b), mail);

                // The legacy sender reads the client's EmailFrom* settings.
                foreach (var nv in new[] { (eNameValue.EmailFromEmailId, "office@demotraders.example"), (eNameValue.EmailFromEmailIdPassword, "secret"),
                    (eNameValue.EmailFromHost, "127.0.0.1"), (eNameValue.EmailFromPort, smtp.Port.ToString()), (eNameValue.EmailFromUseSSL, "false") })
                    DX.Insert(new NameValue { ClientId = 101, NameId = (int)nv.Item1, Name = nv.Item1.ToString(), Value = nv.Item2 });
                Assert.True(BU.SendMail_OLD("ravi@sharmaent.example", "Reminder", "Please pay", "", false, ref err, 101), err);
                Assert.Equal(2, smtp.Mails.Length);
                Assert.Contains("Subject: Reminder", smtp.Mails[1]);
            }
        }

        [Fact]
        public void AMailboxIsChosenByPurposeAndOwnerAndNeedsItsCredentials()
        {
            using (new Db())
            using (var smtp = new Smtp())
            {
                string err = "";
                DX.Insert(Box(smtp, "334", eMailBoxFor.Personal, "desk@talrevia.example"));
                DX.Insert(Box(smtp, "60001234567", eMailBoxFor.RFQ, "rfq@demotraders.example", password: ""));

                // No client (outside a request): a personal mail goes from the fallback owner 334, with no copy to itself.
                Assert.True(BU.SendMail("ravi@sharmaent.example", "Welcome", "Hello", "", false, ref err), err);
                string mail = Assert.Single(smtp.Mails);
                Assert.Contains("From: desk@talrevia.example", mail);
                Assert.DoesNotContain("Cc:", mail);
                // ... but any other mailbox needs its owner.
                Assert.False(BU.SendMail("ravi@sharmaent.example", "RFQ", "", "", false, ref err, "", eMailBoxFor.RFQ));
                Assert.Equal("ParentId not Provided", err);

                Assert.False(BU.SendMail("ravi@sharmaent.example", "RFQ", "", "", false, ref err, "102", eMailBoxFor.Personal));
                Assert.Equal("Mail Box Setting not Set", err);
                Assert.False(BU.SendMail("ravi@sharmaent.example", "RFQ", "", "", false, ref err, "60001234567", eMailBoxFor.RFQ));
                Assert.Equal("Email or Password not Provided", err);
                // The legacy sender with no settings stored for the client: defaults hold no address.
                Assert.False(BU.SendMail_OLD("ravi@sharmaent.example", "Reminder", "", "", false, ref err, 102));
                Assert.Equal("Email or Password not Provided", err);
                Assert.Single(smtp.Mails);
            }
        }
    }
}
