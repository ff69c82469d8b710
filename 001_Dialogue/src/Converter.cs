using UnityEngine;

// Converts numbers written as strings from one base and numbering scheme to another
public class Converter
{
	private int fromBase;
	private NumberingSchemes fromScheme;
	private int toBase;
	private NumberingSchemes toScheme;
	
	private Converter( int fromBase, NumberingSchemes fromScheme, int toBase, NumberingSchemes toScheme )
	{
		this.fromBase = fromBase;
		this.fromScheme = fromScheme;
		this.toBase = toBase;
		this.toScheme = toScheme;
	}
	
	public static Converter Create( int fromBase, NumberingSchemes fromScheme, NumberBases toBase, NumberingSchemes toScheme )
	{
		return new Converter( fromBase, fromScheme, (int)toBase, toScheme );
	}
	
	public static string Convert( NumberBases fromBase, NumberingSchemes fromScheme, int toBase, NumberingSchemes toScheme, string number )
	{
		return new Converter( (int)fromBase, fromScheme, toBase, toScheme ).Convert( number );
	}
	
	public string Convert( string number )
	{
		string fromChars = GetCharactersForNumberingScheme( fromScheme );
		string toChars = GetCharactersForNumberingScheme( toScheme );
		
		// read the digits in the source base
		long value = 0;
		foreach ( char c in number )
			value = value * fromBase + fromChars.IndexOf( c );
		
		// write them in the target base, most significant digit first
		string result = "";
		do
		{
			result = toChars[ (int)( value % toBase ) ] + result;
			value /= toBase;
		}
		while ( value > 0 );
		
		return result;
	}
	
	/* the digits of a numbering scheme, lowest first */
	public static string GetCharactersForNumberingScheme( NumberingSchemes scheme )
	{
		switch ( scheme )
		{
			case NumberingSchemes.AToZ:
				return "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			default:
				return "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		}
	}
}
