	/*
	 * Converts text to Base64 of zlib-deflated UTF-8 bytes and back, using SharpZipLib. When
	 * enableCompression is false, both methods return their input unchanged, so the flag must be
	 * the same when writing and when reading.
	 */
	using System;
	using System.IO;
	using System.Text;
	using UnityEngine;
	using ICSharpCode.SharpZipLib.Zip.Compression;
	using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

	public static class Zip {
		
		static bool enableCompression = true;
		
		// Compress text
		//____________________________________________
		public static string Compress (string text) {
			string ret = "";
			if (enableCompression) {
				try {
					byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
		
					MemoryStream ms = new MemoryStream();
					// Level 9 is maximum compression, and noHeader false writes the zlib header
					// that InflaterInputStream expects.
					Deflater deflater = new Deflater(9,false);
					Stream uglyStream = new DeflaterOutputStream(ms,deflater);
					uglyStream.Write(bytes,0,bytes.Length);
					// Close finishes the deflate stream so the last block is written before
					// ms.ToArray, which still works after a MemoryStream is closed.
					uglyStream.Close();
					byte[] cBytes = ms.ToArray();
					ret = Convert.ToBase64String(cBytes);
				} catch (System.Exception e) {
					Debug.LogError(e.ToString());
				}
			} else {
				ret = text;
			}
			return ret;
		}
		
		// Decompress text
		//____________________________________________
		public static string Decompress (string compressedText) {
			string ret;
			if (enableCompression) {
				// Base64 decoding sits outside the try, so malformed input throws to the caller.
				byte[] bytes = Convert.FromBase64String(compressedText);
				MemoryStream ms = new MemoryStream(bytes,0,bytes.Length);
				ret = "";
				byte[] rBuff = new byte[4096];
				Stream uglyStream = new InflaterInputStream(ms);
				MemoryStream mem = new MemoryStream();
				try {
					while (true) {
						int len = uglyStream.Read(rBuff,0,rBuff.Length);
						if (len > 0) {
							mem.Write(rBuff,0,len);
						} else {
							break;
						}
						
					}
				} catch (System.Exception e) {
					Debug.LogError(e.ToString());
				}
				ret = Encoding.UTF8.GetString(mem.ToArray());
			} else {
				ret = compressedText;
			}
			return ret;
		}
	}
