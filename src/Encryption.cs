/*
 * Symmetric encryption of the passwords that frmMain keeps in the registry: the text is encrypted
 * with the chosen provider under an 8-character key and stored as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SQLRepServ
{
	public class Encryption
	{
		//the symmetric providers that can be chosen
		public enum SymmProvEnum
		{
			DES
		}

		private SymmetricAlgorithm CryptoService;

		public Encryption(SymmProvEnum Provider)
		{
			CryptoService = SymmetricAlgorithm.Create(Provider.ToString());
		}

		public string Encrypting(string Source, string Key)
		{
			byte[] KeyBytes = Encoding.ASCII.GetBytes(Key);
			byte[] SourceBytes = Encoding.UTF8.GetBytes(Source);
			ICryptoTransform Encryptor = CryptoService.CreateEncryptor(KeyBytes, KeyBytes);
			return Convert.ToBase64String(Encryptor.TransformFinalBlock(SourceBytes, 0, SourceBytes.Length));
		}

		public string Decrypting(string Source, string Key)
		{
			//the settings key is created with empty passwords
			if(Source == "")
				return "";
			byte[] KeyBytes = Encoding.ASCII.GetBytes(Key);
			byte[] SourceBytes = Convert.FromBase64String(Source);
			ICryptoTransform Decryptor = CryptoService.CreateDecryptor(KeyBytes, KeyBytes);
			return Encoding.UTF8.GetString(Decryptor.TransformFinalBlock(SourceBytes, 0, SourceBytes.Length));
		}
	}
}
