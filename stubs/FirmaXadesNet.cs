// Stand-in for FirmaXadesNet, which is not served here.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace FirmaXadesNet
{
    public class XadesService
    {
        /// <summary>
        /// This stub always builds an enveloped signature and reads neither SignatureMethod nor
        /// SignaturePackaging from the parameters, unlike FirmaXadesNet, which uses them to choose
        /// the signature algorithm and how the signature is packaged.
        /// </summary>
        public Signature.SignatureDocument Sign(System.IO.Stream input, Signature.Parameters.SignatureParameters parameters)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            document.Load(input);
            var cert = parameters.Signer.Certificate;
            var signedXml = new XadesSignedXml(document) { SigningKey = cert.GetRSAPrivateKey() };
            signedXml.Signature.Id = "Signature";
            signedXml.Properties.LoadXml($"<QualifyingProperties xmlns='http://uri.etsi.org/01903/v1.3.2#' xmlns:ds='http://www.w3.org/2000/09/xmldsig#' Target='#Signature'><SignedProperties Id='SignedProperties'>"
                + $"<SignedSignatureProperties><SigningTime>{parameters.SigningDate:o}</SigningTime><SigningCertificate><Cert><CertDigest><ds:DigestMethod Algorithm='{SignedXml.XmlDsigSHA256Url}'/>"
                + $"<ds:DigestValue>{Convert.ToBase64String(SHA256.Create().ComputeHash(cert.RawData))}</ds:DigestValue></CertDigest></Cert></SigningCertificate><SignaturePolicyIdentifier><SignaturePolicyId>"
                + $"<SigPolicyId><Identifier>{parameters.SignaturePolicyInfo.PolicyIdentifier}</Identifier></SigPolicyId><SigPolicyHash><ds:DigestMethod Algorithm='{SignedXml.XmlDsigSHA1Url}'/>"
                + $"<ds:DigestValue>{parameters.SignaturePolicyInfo.PolicyHash}</ds:DigestValue></SigPolicyHash></SignaturePolicyId></SignaturePolicyIdentifier></SignedSignatureProperties></SignedProperties></QualifyingProperties>");
            signedXml.AddObject(new DataObject { Data = signedXml.Properties.ChildNodes });
            var whole = new Reference("");
            whole.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(whole);
            var properties = new Reference("#SignedProperties") { Type = "http://uri.etsi.org/01903#SignedProperties" };
            properties.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(properties);
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(cert));
            signedXml.ComputeSignature();
            document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            return new Signature.SignatureDocument { Document = document };
        }
    }

    class XadesSignedXml : SignedXml
    {
        public XmlDocument Properties = new XmlDocument();

        public XadesSignedXml(XmlDocument document) : base(document)
        {
        }

        public override XmlElement GetIdElement(XmlDocument document, string idValue)
        {
            return base.GetIdElement(document, idValue) ?? base.GetIdElement(Properties, idValue);
        }
    }
}

namespace FirmaXadesNet.Signature
{
    public class SignatureDocument
    {
        internal XmlDocument Document;

        public void Save(string fileName)
        {
            Document.Save(fileName);
        }
    }
}

namespace FirmaXadesNet.Signature.Parameters
{
    public class SignatureParameters
    {
        public SignaturePolicyInfo SignaturePolicyInfo;
        public SignatureMethod SignatureMethod;
        public DateTime SigningDate;
        public SignaturePackaging SignaturePackaging;
        public Crypto.Signer Signer;
    }

    public class SignaturePolicyInfo
    {
        public string PolicyIdentifier, PolicyHash, PolicyUri;
    }

    public enum SignatureMethod
    {
        RSAwithSHA256
    }

    public enum SignaturePackaging
    {
        ENVELOPED
    }
}

namespace FirmaXadesNet.Crypto
{
    public class Signer : IDisposable
    {
        public X509Certificate2 Certificate;

        public Signer(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        public void Dispose()
        {
        }
    }
}
