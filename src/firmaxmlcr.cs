/*
 * Signs an XML file on disk with an enveloped XAdES signature using RSA-SHA256 and a
 * password-protected certificate file, then saves the signed document to a second path. It is
 * exposed to COM clients as a pooled, synchronized component. Success or failure comes back as a
 * string, "OK" or an exception message, instead of as a thrown exception.
 */
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;

using System.IO;
using System.Security.Cryptography.X509Certificates;
using FirmaXadesNet;
using FirmaXadesNet.Signature;
using FirmaXadesNet.Signature.Parameters;

using FirmaXadesNet.Crypto;
using System.Security.Authentication;
using System.Net.Security;
using System.Security.Cryptography;

namespace FirmadoXadescr
{
    [ClassInterface(ClassInterfaceType.AutoDual), ProgId("firmadoXadescr")]
    [global::System.EnterpriseServices.Synchronization(SynchronizationOption.Required), JustInTimeActivation(true), ObjectPooling(Enabled = true)]

    public class FirmaXMLcr
    {
        /// <summary>
        /// Because every exception is caught below, the method always returns normally, so
        /// AutoComplete always marks the call as complete.
        /// </summary>
        [AutoComplete(true)]
        public string FirmarXAdescr(
            string CRUTA,
            string XMLFILE,
            
            string CRUTASALIDA,
            string XMLFILESALIDA,
            
            string crutanombreCertificado, string cClavecertificado)
        {

            string RESULTADO = "ERROR";
            try
            {
                string XMLENTRADA;
                
                // Folder and file name are joined with no separator, so "C:\in\" plus "a.xml"
                // gives "C:\in\a.xml", but "C:\in" gives "C:\ina.xml". The output path is built
                // the same way.
                XMLENTRADA = CRUTA + XMLFILE;

                var xadesService = new XadesService();
                
                var parameters = new SignatureParameters();
                // Puts an explicit signature policy into the signed properties; the identifier and
                // hash are written as given.
                parameters.SignaturePolicyInfo = new SignaturePolicyInfo()
                {
                    PolicyIdentifier = "https://tribunet.hacienda.go.cr/docs/esquemas/2016/v4/Resolucion%20Comprobantes%20Electronicos%20%20DGT-R-48-2016.pdf",
                    PolicyHash = "V8lVVNGDCPen6VELRD1Ja8HARFk=",
                    PolicyUri = ""
                };
                
                parameters.SignatureMethod = SignatureMethod.RSAwithSHA256;
                
                parameters.SigningDate = DateTime.Now;
                parameters.SignaturePackaging = SignaturePackaging.ENVELOPED;
                // A wrong password or a missing file throws here, and the catch turns that into
                // the returned message.
                var cert = new X509Certificate2(crutanombreCertificado, cClavecertificado);
                using (parameters.Signer = new Signer(cert))
                {

                    // With only FileMode.Open, the stream asks for read-write access, so a missing
                    // or read-only input file throws.
                    using (var inputDocument = new FileStream(XMLENTRADA, FileMode.Open))
                    {
                        // Firma de XML
                        SignatureDocument signature = xadesService.Sign(inputDocument, parameters);
                        signature.Save(CRUTASALIDA + XMLFILESALIDA);
                        RESULTADO = "OK";
                    }


            }
            }
            catch (Exception EX)
            {
                // Only the message text is returned, so callers must treat any value other than
                // "OK" as an error.
                RESULTADO = EX.Message;
            }
            return RESULTADO;
        }
    }
}
