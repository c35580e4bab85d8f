using System;
using System.Reflection;
using System.Security.Cryptography;

internal class RSA
{
	public static void SimpleParseASN1(String publicKey, ref byte[] modulus, ref byte[] exponent)
	{
		// Invalid Base64 throws FormatException.
		byte[] Header=Convert.FromBase64String(publicKey);//MONO HACK: No running Mono version exports a key format that's compatible with .NET, So we parse the key manually each time.

		//A lot of reflection is needed to access Mono's ASN1 class.
		var ASN1=Type.GetType("Mono.Security.ASN1");
		var ASN1Constructor=ASN1.GetConstructor(new Type [] { typeof(byte[]) });
		var ASN1ValueProperty=ASN1.GetProperty("Value");
		var ASN1ItemProperty=ASN1.GetProperty("Item");
		object HeaderParsed=ASN1Constructor.Invoke(new object[] {Header});
		// Item 1 of the outer sequence holds the key bits. Its first byte counts unused bits, so
		// it is dropped.
		object SubHeader=ASN1ItemProperty.GetValue(HeaderParsed,new object[] {1});
		byte [] HeaderValue=(byte[])ASN1ValueProperty.GetValue(SubHeader,null);

		var SubHeaderValue=new byte[HeaderValue.Length - 1];
		Array.Copy(HeaderValue,1,SubHeaderValue,0,HeaderValue.Length - 1);

		// The rest is a sequence of modulus, then exponent, both as raw big-endian bytes.
		HeaderParsed=ASN1Constructor.Invoke(new object[] {SubHeaderValue});
		var SubHeader0=ASN1ItemProperty.GetValue(HeaderParsed,new object[] {0});
		var SubHeader1=ASN1ItemProperty.GetValue(HeaderParsed,new object[] {1});

		modulus=(byte[])ASN1ValueProperty.GetValue(SubHeader0,null);
		exponent=(byte[])ASN1ValueProperty.GetValue(SubHeader1,null);
	}
}
