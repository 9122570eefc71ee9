/*
 * Marks a web method so that SoapMessageAccessClientExtension runs as its SOAP extension, with a
 * priority the caller can set.
 */
using System;
using System.Security;
using System.Web.Services.Protocols;

namespace SQLRepServ
{
	//The SOAP soap extension that hooks in to copy the soap request and response into our macro.
	[AttributeUsage(AttributeTargets.Method)]
	public class SoapMessageAccessClientExtensionAttribute:SoapExtensionAttribute
	{
		/// <summary>
		/// Stays 0 unless Priority is assigned, because the constructor leaves it unset.
		/// </summary>
		private int priority;

		public override Type ExtensionType
		{
			get{return typeof(SoapMessageAccessClientExtension);}
		}

		public override int Priority
		{
			get{return priority;}
		
			set{priority = value;}
		}

		public SoapMessageAccessClientExtensionAttribute()
		{
		}

	}//End of class SoapMessageAccessClientExtensionAttribute

}
