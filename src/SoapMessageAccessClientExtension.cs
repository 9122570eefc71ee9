/*
 * The SOAP extension that SoapMessageAccessClientExtensionAttribute names: it copies the bytes of
 * a call's SOAP request and SOAP response into the SoapRequest and SoapResponse properties of the
 * calling SoapHttpClientProtocolEx, and passes both streams on unchanged.
 */
using System;
using System.IO;
using System.Web.Services.Protocols;

namespace SQLRepServ
{
	public class SoapMessageAccessClientExtension: SoapExtension
	{
		//the stream of the wire and the buffer handed to the serializer in its place
		private Stream oldStream;
		private MemoryStream newStream;

		public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
		{
			return null;
		}

		public override object GetInitializer(Type serviceType)
		{
			return null;
		}

		public override void Initialize(object initializer)
		{
		}

		public override Stream ChainStream(Stream stream)
		{
			oldStream = stream;
			newStream = new MemoryStream();
			return newStream;
		}

		public override void ProcessMessage(SoapMessage message)
		{
			SoapHttpClientProtocolEx client = (SoapHttpClientProtocolEx)((SoapClientMessage)message).Client;
			switch(message.Stage)
			{
				case SoapMessageStage.AfterSerialize:
					//the request is written: keep it and send it on
					byte[] request = newStream.ToArray();
					client.SoapRequest = request;
					oldStream.Write(request, 0, request.Length);
					break;
				case SoapMessageStage.BeforeDeserialize:
					//the response is about to be read: keep it and hand it to the serializer
					oldStream.CopyTo(newStream);
					client.SoapResponse = newStream.ToArray();
					newStream.Position = 0;
					break;
			}
		}
	}//End of class SoapMessageAccessClientExtension
}
