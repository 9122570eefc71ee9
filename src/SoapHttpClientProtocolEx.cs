/*
 * Supplies the base class that the runtime-generated report server proxy derives from. It adds two
 * byte-array properties for a SOAP request and a SOAP response. Nothing shown here fills them, so
 * they stay null until some caller assigns them.
 */
using System.Security;
using System.Web.Services.Protocols;

namespace SQLRepServ
{
	//Our SOAP client protocol. A SOAP client protocol class instance is used by the 'macro' that calls the webservice
	//Generic class so that it can encapsulate various webservices
	public class SoapHttpClientProtocolEx: System.Web.Services.Protocols.SoapHttpClientProtocol
	{
		//buffers to hold the soap request and response
		private byte[] m_SoapRequestMsg = null;
		private byte[] m_SoapResponseMsg = null;
		
		/// <summary>
		/// Needs a public parameterless constructor because the proxy that derives from this class
		/// is built with Activator.CreateInstance.
		/// </summary>
		public SoapHttpClientProtocolEx()
		{
		}

		//SoapRequest and SoapResponse exposed as properties
		public byte[] SoapRequest
		{
			get
			{
				return m_SoapRequestMsg;
			}
			set
			{
				m_SoapRequestMsg = value;
			}
		}

		public byte[] SoapResponse
		{
			get
			{
				return m_SoapResponseMsg;
			}
			set
			{
				m_SoapResponseMsg = value;
			}
		}
	}//End of class SoapHttpClientProtocolEx
}
