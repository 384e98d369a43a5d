// Stand-in for WSE 3.0's Microsoft.Web.Services3.WebServicesClientProtocol, which no package
// registry serves. Only what the site calls is here: SetPolicy, and a SOAP call that carries the
// policy's WS-Security UsernameToken in a Security header.
using System;
using System.IO;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.Web.Services3.Design;

namespace Microsoft.Web.Services3
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        const string SecurityNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        private Policy policy;

        /// <summary>
        /// Only UsernameOverTransportAssertion entries of the policy have any effect in this stub;
        /// other assertions are skipped in SecureEnvelope, whereas WSE 3.0 applies each assertion
        /// of the policy.
        /// </summary>
        public void SetPolicy(Policy policy)
        {
            this.policy = policy;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            return new SecuredRequest(base.GetWebRequest(uri), this);
        }

        /// <summary>
        /// Puts a Security header with a UsernameToken for each UsernameOverTransportAssertion of
        /// the policy into the envelope.
        /// </summary>
        internal void SecureEnvelope(XmlDocument envelope)
        {
            if (policy == null)
            {
                return;
            }
            foreach (PolicyAssertion assertion in policy.Assertions)
            {
                UsernameOverTransportAssertion usernameAssertion = assertion as UsernameOverTransportAssertion;
                if (usernameAssertion == null || usernameAssertion.UsernameTokenProvider == null)
                {
                    continue;
                }
                XmlElement root = envelope.DocumentElement;
                XmlElement header = (XmlElement)root.SelectSingleNode("*[local-name()='Header']");
                if (header == null)
                {
                    header = envelope.CreateElement("soap", "Header", root.NamespaceURI);
                    root.PrependChild(header);
                }
                XmlElement security = envelope.CreateElement("wsse", "Security", SecurityNamespace);
                if (!string.IsNullOrEmpty(usernameAssertion.ServiceActor))
                {
                    security.SetAttribute("actor", root.NamespaceURI, usernameAssertion.ServiceActor);
                }
                // The token holds only Username and Password elements, the password as plain text
                // with no Type attribute, and each matching assertion adds a Security header of
                // its own; WSE 3.0 writes a fuller token.
                XmlElement token = envelope.CreateElement("wsse", "UsernameToken", SecurityNamespace);
                AppendText(token, "Username", usernameAssertion.UsernameTokenProvider.Username);
                AppendText(token, "Password", usernameAssertion.UsernameTokenProvider.Password);
                security.AppendChild(token);
                header.AppendChild(security);
            }
        }

        private static void AppendText(XmlElement parent, string name, string text)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("wsse", name, SecurityNamespace);
            element.InnerText = text;
            parent.AppendChild(element);
        }

        /// <summary>
        /// Hands everything to the HTTP request it wraps, but keeps the written envelope until the
        /// response is asked for, so that the security header can go in first.
        /// </summary>
        private class SecuredRequest : WebRequest
        {
            private readonly WebRequest inner;
            private readonly WebServicesClientProtocol client;
            private readonly MemoryStream body = new EnvelopeStream();

            public SecuredRequest(WebRequest inner, WebServicesClientProtocol client)
            {
                this.inner = inner;
                this.client = client;
            }

            public override string Method { get { return inner.Method; } set { inner.Method = value; } }
            public override string ContentType { get { return inner.ContentType; } set { inner.ContentType = value; } }
            public override WebHeaderCollection Headers { get { return inner.Headers; } set { inner.Headers = value; } }
            public override Uri RequestUri { get { return inner.RequestUri; } }
            public override int Timeout { get { return inner.Timeout; } set { inner.Timeout = value; } }
            public override ICredentials Credentials { get { return inner.Credentials; } set { inner.Credentials = value; } }
            public override IWebProxy Proxy { get { return inner.Proxy; } set { inner.Proxy = value; } }

            public override Stream GetRequestStream()
            {
                return body;
            }

            /// <summary>
            /// Only this synchronous GetResponse adds the security header; the asynchronous members
            /// of WebRequest are not overridden here.
            /// </summary>
            public override WebResponse GetResponse()
            {
                XmlDocument envelope = new XmlDocument();
                envelope.PreserveWhitespace = true;
                envelope.LoadXml(System.Text.Encoding.UTF8.GetString(body.ToArray()));
                client.SecureEnvelope(envelope);
                using (Stream stream = inner.GetRequestStream())
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false) }))
                {
                    envelope.Save(writer);
                }
                return inner.GetResponse();
            }

            public override void Abort()
            {
                inner.Abort();
            }
        }

        /// <summary>
        /// A buffer that stays readable after the serializer closes it.
        /// </summary>
        private class EnvelopeStream : MemoryStream
        {
            public override void Close()
            {
            }
        }
    }
}
