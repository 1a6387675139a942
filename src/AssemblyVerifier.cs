using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// Integrity check of the program file: it is verified when it carries a strong-name signature
/// that the runtime confirms. A file without one, or one the runtime cannot check (there is no
/// strong-name service outside Windows' .NET Framework), is not verified.
/// </summary>
static class AssemblyVerifier
{
	[DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
	private static extern bool StrongNameSignatureVerificationEx(string wszFilePath, bool fForceVerification, ref bool pfWasVerified);

	internal static bool IsVerified(string path)
	{
		try
		{
			byte[] publicKey = AssemblyName.GetAssemblyName(path).GetPublicKey();
			if (publicKey == null || publicKey.Length == 0)
			{
				return false;
			}
			bool wasVerified = false;
			return StrongNameSignatureVerificationEx(path, true, ref wasVerified);
		}
		catch (Exception e)
		{
			if (e is DllNotFoundException || e is EntryPointNotFoundException || e is BadImageFormatException
				|| e is System.IO.IOException || e is ArgumentException)
			{
				return false;
			}
			throw;
		}
	}
}
