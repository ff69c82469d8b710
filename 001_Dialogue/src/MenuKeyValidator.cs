/*
 * Turns a 14-character license key into product, expiration and flag fields on a
 * LicenseInformation, then checks those fields. DecodeKey undoes the key's character shifts,
 * converts what remains from the AllowedChars alphabet to a decimal string, checks its digit sum
 * and writes the fields. Validate must follow a successful DecodeKey, since it reads those fields
 * and parses the expiration. The converter and key number length are computed once and cached in
 * static fields.
 */
using System;
using UnityEngine;

/// <summary>
/// Thrown only so that DecodeKey's catch turns the failure into the invalid-license status.
/// </summary>
internal class InvalidKeyException : Exception { }

public static class KeyValidator
{
	/* objects */
	
	private static int _keyNumberLength = -1;
	private static Converter _decimalizer;
	
	private static Converter decimalizer
	{
		get {
			if ( _decimalizer == null )
				_decimalizer = Converter.Create( KeyString.AllowedChars.Length,
				                                 NumberingSchemes.ZeroToZ,
				                                 NumberBases.Decimal,
				                                 NumberingSchemes.ZeroToZ );
			return _decimalizer;
		}
	}
	
	private static int keyNumberLength
	{
		get {
			if ( _keyNumberLength < 1 )
				_keyNumberLength = KeyString.GetKeyNumberLength();
			return _keyNumberLength;
		}
	}
	
	/* public methods */
	
	/* Calculates the validation code for the key */
	public static ProcessStatus DecodeKey( LicenseInformation license )
	{
		ProcessStatus status = new ProcessStatus( ProcessState.BUSY, "" );
		try
		{
			// get the key minus hyphens
			string realKey = license.GetKey();

			// verify length
			if ( realKey.Length != 14 )
				throw new InvalidKeyException();
			
			// use Caesar cipher to extract info
			string encodedKey = realKey;
			float i = 0;
			// Runs once per key-number character. Each pass removes the character at the rounded
			// position and shifts every later character back by that character's index in
			// AllowedChars. With a length of 5 the step is 9/5 = 1.8, so positions 0, 2, 4, 5 and
			// 7 of the shrinking string are removed.
			for( int j = keyNumberLength - 1; j >= 0; j-- )
			{
				int index = Mathf.RoundToInt( i );
				encodedKey = encodedKey.Substring( 0, index )
					+ KeyString.IncreaseCharValue( encodedKey.Substring( index + 1 ),
					-KeyString.AllowedChars.IndexOf( encodedKey[ index ] ) );
				i = i + (realKey.Length - keyNumberLength)/(float)keyNumberLength;
			}
			string decodedKey = ConvertToDecimalChars( encodedKey );
			// The decimal layout is 3 product digits, 6 expiration digits, 2 flag digits and 2
			// check digits. Padding restores leading zeros lost in the conversion.
			decodedKey = decodedKey.PadLeft( 13, '0' );

			// extract code, info and key number, then verify
			int decodedCheckNumber = int.Parse( decodedKey.Substring( decodedKey.Length - 2 ) );
			string decodedInfo = decodedKey.Substring( 0, decodedKey.Length - 2 );
			int trueCheckNumber = 0;
			// The check value is the sum of the first eleven digits. For example, 00000000012 sums
			// to 3, so the key must end in 03.
			foreach ( char c in decodedInfo )
				trueCheckNumber += int.Parse( "" + c );
			if ( decodedCheckNumber != trueCheckNumber )
				throw new InvalidKeyException();
			
			// set license information
			license.SetProduct( decodedKey.Substring( 0, 3 ) );
			license.SetExpiration( decodedKey.Substring( 3, 6 ) );
			license.GetExpirationDate(); // a date that cannot be read throws here, so the catch refuses the key
			license.SetFlags( decodedKey.Substring( 9, 2 ) );
			status.SetStatus( ProcessState.SUCCESS, "Hello mr. Cracker :)" );
		}
		catch
		{
			status.SetStatus( ProcessState.ERROR, Local.STR[ "LicenseInvalid" ] );
		}
		return status;
	}
	
	public static ProcessStatus Validate( LicenseInformation license )
	{
		ProcessStatus status = new ProcessStatus( ProcessState.BUSY, "" );
		// test if key is valid
		if ( license.GetProduct() == license.correctProductID )
		{
			// test expiration date
			if ( license.GetExpirationDate() > System.DateTime.Now )
				status.SetStatus( ProcessState.SUCCESS, "" );
			else
				status.SetStatus( ProcessState.ERROR, Local.STR[ "LicenseExpired" ] );
		}
		else
			status.SetStatus( ProcessState.ERROR, Local.STR[ "LicenseInvalid" ] );
		return status;
	}
	
	/* private methods */

	private static string ConvertToDecimalChars( string key )
	{
		string newKey = "";
		string characterSet = Converter.GetCharactersForNumberingScheme( NumberingSchemes.ZeroToZ );
		
		foreach ( char c in key )
		{
			// A character outside AllowedChars gives index -1 and throws, which DecodeKey's catch
			// reports as an invalid license.
			newKey += characterSet[ KeyString.AllowedChars.IndexOf( c ) ];
		}
		
		return decimalizer.Convert( newKey );
	}
	
	[System.Diagnostics.Conditional("KEYVALIDATOR_DEBUG")]
	private static void DebugLog( string text )
	{
		Debug.Log( text );
	}
}
