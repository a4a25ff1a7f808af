/*
 * Tests FirmarXAdescr from the temp folder. One test expects "OK" for a valid input, then checks
 * that the saved output keeps its content and has a signature that verifies with test.p12. The
 * other test expects the reply for a missing input to name that file and no output file to be
 * written.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using FirmadoXadescr;
using Xunit;

public class FirmaXMLcrTests
{
    string folder = Path.GetTempPath();

    [Fact]
    public void SignsAndSaves()
    {
        File.WriteAllText(folder + "in.xml", "<Factura><Clave>506</Clave></Factura>");
        Assert.Equal("OK", new FirmaXMLcr().FirmarXAdescr(folder, "in.xml", folder, "out.xml", "test.p12", "1234"));
        var document = new XmlDocument();
        document.Load(folder + "out.xml");
        Assert.Equal("506", document.DocumentElement["Clave"].InnerText);
        var signedXml = new SignedXml(document);
        signedXml.LoadXml(document.DocumentElement["Signature"]);
        // Passing true checks only the signature value with this certificate's key and skips
        // validation of the certificate chain.
        Assert.True(signedXml.CheckSignature(new X509Certificate2("test.p12", "1234"), true));
    }

    [Fact]
    public void MissingInputGivesMessage()
    {
        Assert.Contains("none.xml", new FirmaXMLcr().FirmarXAdescr(folder, "none.xml", folder, "none-out.xml", "test.p12", "1234"));
        Assert.False(File.Exists(folder + "none-out.xml"));
    }
}
