/*
 * Checks NFiboSender's plain HTTP path against the FiboServer. A packet made by MakeFiboPacket is
 * posted as one URL-encoded form field, with the request headers taken from ncipcfg.xml. With
 * Active set to 0 the packet is written to an .xml file in the current directory instead of being
 * sent.
 */
namespace NFibonacci.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Sender;
    using Xunit;

    /// <summary>
    /// Plain HTTP send with the request configured in ncipcfg.xml.
    /// </summary>
    public class SenderTests
    {
        [Fact]
        public void SendPostsThePacketWithTheConfiguredRequest()
        {
            using (Sandbox box = new Sandbox())
            using (FiboServer.FiboServer server = box.StartServer())
            {
                // Written before the sender is created, so the request carries this Accept value.
                Sandbox.SetSetting<NFiboSenderConfigurator>("Accept", "text/xml");
                NFiboSender sender = new NFiboSender(Sandbox.App);

                // Holds an ampersand, quotes, a non-ASCII letter, a plus sign and a percent sign,
                // each of which must be encoded in a form body.
                string packet = "<usage name=\"a&amp;b\">\u00fc+1%</usage>";
                Assert.True(sender.Send(NFiboSender.MakeFiboPacket(packet), new Uri(Sandbox.ServerAddress + "plain")));

                var upload = box.Uploads().Single();
                Assert.StartsWith("XML_String=", upload.Key);
                // No raw ampersand means the packet's own one was encoded, so the body is a single
                // field.
                Assert.DoesNotContain("&", upload.Key);
                Assert.Equal(packet, WebUtility.UrlDecode(upload.Key.Substring("XML_String=".Length)));
                // HTTP/1.0 matches the ProtocolVersion value that ConfiguratorTests checks.
                Assert.Equal("POST /plain HTTP/1.0", upload.Value[0]);
                foreach (string header in new[] { "Accept: text/xml", "Content-Type: application/x-www-form-urlencoded", "Accept-Language: en-us", "OS_type: windows", "business_type: none", "PrinterUtilityUUID: " + box.Uuid })
                {
                    Assert.Contains(header, upload.Value);
                }
            }
        }

        [Fact]
        public void InactiveSenderWritesThePacketLocallyAndEmptyTextIsRefused()
        {
            using (Sandbox box = new Sandbox())
            using (FiboServer.FiboServer server = box.StartServer())
            {
                Sandbox.SetSetting<NFiboSenderConfigurator>("Active", "0");
                NFiboSender sender = new NFiboSender(Sandbox.App);
                // Existing .xml files are listed first, so the one written by the send is found by
                // difference and then deleted.
                string[] before = Directory.GetFiles(Environment.CurrentDirectory, "*.xml");

                Assert.False(sender.Send(NFiboSender.MakeFiboPacket("<usage/>"), new Uri(Sandbox.ServerAddress + "plain")));

                string written = Directory.GetFiles(Environment.CurrentDirectory, "*.xml").Except(before).Single();
                string content = File.ReadAllText(written);
                File.Delete(written);
                // The file holds the same encoded form body that would have been posted.
                Assert.Equal("XML_String=%3Cusage%2F%3E", content);
                Assert.Empty(box.Uploads());
                // Empty text is refused when the packet is made, before any send.
                Assert.Throws<ArgumentNullException>(() => NFiboSender.MakeFiboPacket(string.Empty));
            }
        }
    }
}
