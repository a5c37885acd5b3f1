/*
 * Checks clsRENSAFENHuffman by decoding its output on its own and comparing it with the input;
 * FingerImportTests also uses Decode to read ImageByteArray.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using RENSAFENHuffman;
using Xunit;

namespace IxveRex.Tests
{
	public class HuffmanTests
	{
		/// <summary>
		/// Decodes the format described at the top of clsRENSAFENHuffman.
		/// </summary>
		public static byte[] Decode(byte[] bytCoded)
		{
			long lLength = System.BitConverter.ToInt64(bytCoded, 0);
			Dictionary<string, byte> cSymbols = new Dictionary<string, byte>();
			long lCode = 0;
			int iPrevious = 0;
			// Rebuilds the canonical codes from the 256 lengths at offset 8, in the encoder's
			// order, keyed by their bit strings padded to each code's length.
			for (int iLength = 1; iLength < 256; iLength++)
			{
				for (int i = 0; i < 256; i++)
				{
					if (bytCoded[8 + i] != iLength)
						continue;
					lCode <<= iLength - iPrevious;
					iPrevious = iLength;
					cSymbols[System.Convert.ToString(lCode++, 2).PadLeft(iLength, '0')] = (byte)i;
				}
			}

			List<byte> cOut = new List<byte>();
			string sBits = "";
			int iBit;
			// Reads bits from offset 264 (8 + 256), most significant first, until the header's
			// length is reached; an empty input reads none.
			for (iBit = 0; cOut.Count < lLength; iBit++)
			{
				sBits += (bytCoded[264 + iBit / 8] >> (7 - iBit % 8)) & 1;
				if (cSymbols.TryGetValue(sBits, out byte b))
				{
					cOut.Add(b);
					sBits = "";
				}
			}
			// The data must end within the byte holding the last bit: for example, 9 bits need 2
			// bytes, 266 bytes in all.
			Assert.Equal(264 + (iBit + 7) / 8, bytCoded.Length);
			return cOut.ToArray();
		}

		[Theory]
		[InlineData("")]
		[InlineData("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx")]
		[InlineData("a fingerprint: ridges, valleys, whorls and loops; aaaaaaaaaabbbbbcc\u00ff\u0000")]
		public void EncodeFileRoundTrips(string sText)
		{
			byte[] bytIn = Encoding.GetEncoding(28591).GetBytes(sText);
			string sIn = Path.GetTempFileName();
			File.WriteAllBytes(sIn, bytIn);

			clsRENSAFENHuffman oHuffman = new clsRENSAFENHuffman();
			Assert.Equal(0, oHuffman.EncodeFile(sIn, sIn + ".cmp"));

			Assert.Equal(bytIn, Decode(File.ReadAllBytes(sIn + ".cmp")));
		}

		[Fact]
		public void EncodeFileReportsAMissingInput()
		{
			clsRENSAFENHuffman oHuffman = new clsRENSAFENHuffman();
			Assert.Equal(1, oHuffman.EncodeFile("/nonexistent/print.png", Path.GetTempFileName()));
			Assert.StartsWith("clsRENSAFENHuffman.EncodeFile: ", oHuffman.LastError());
		}
	}
}
