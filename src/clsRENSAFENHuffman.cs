using System;
using System.Collections.Generic;
using System.IO;

namespace RENSAFENHuffman
{
	/// <summary>
	/// Huffman coding of a whole file, one symbol a byte. The output is:
	///   8 bytes   the original length, Int64 little-endian;
	///   256 bytes the code length in bits of each byte value 0..255 (0: the value is absent);
	///   the codes of the input's bytes, packed most significant bit first, the last byte
	///   padded with zero bits.
	/// The codes are canonical: taken by (length, byte value), each is the previous code plus one,
	/// shifted left as the length grows, starting from 0. A file of one repeated byte gives that
	/// byte a code of one bit; an empty file gives the header alone. (No code reaches 64 bits
	/// unless the file holds more than 10^13 bytes.)
	/// </summary>
	public class clsRENSAFENHuffman
	{
		private string m_sLastError = "";

		public string LastError()
		{
			return m_sLastError;
		}

		public int EncodeFile(string sIn, string sOut)
		{
			try
			{
				byte[] bytIn = File.ReadAllBytes(sIn);
				long[] lCounts = new long[256];
				foreach (byte b in bytIn)
					lCounts[b]++;

				// Each merge of the two lightest groups puts every byte in them one level deeper.
				int[] iLengths = new int[256];
				List<long> cWeights = new List<long>();
				List<List<int>> cGroups = new List<List<int>>();
				for (int i = 0; i < 256; i++)
				{
					if (lCounts[i] > 0)
					{
						cWeights.Add(lCounts[i]);
						cGroups.Add(new List<int> { i });
					}
				}
				if (cGroups.Count == 1)
					iLengths[cGroups[0][0]] = 1;
				while (cGroups.Count > 1)
				{
					int iA = IndexOfLightest(cWeights, -1);
					int iB = IndexOfLightest(cWeights, iA);
					foreach (int iSymbol in cGroups[iA])
						iLengths[iSymbol]++;
					foreach (int iSymbol in cGroups[iB])
						iLengths[iSymbol]++;
					cWeights[iA] += cWeights[iB];
					cGroups[iA].AddRange(cGroups[iB]);
					cWeights.RemoveAt(iB);
					cGroups.RemoveAt(iB);
				}

				ulong[] uCodes = new ulong[256];
				ulong uCode = 0;
				int iPrevious = 0;
				for (int iLength = 1; iLength < 256; iLength++)
				{
					for (int i = 0; i < 256; i++)
					{
						if (iLengths[i] != iLength)
							continue;
						uCode <<= iLength - iPrevious;
						iPrevious = iLength;
						uCodes[i] = uCode++;
					}
				}

				using (BinaryWriter oWriter = new BinaryWriter(File.Create(sOut)))
				{
					oWriter.Write((long)bytIn.Length);
					foreach (int iLength in iLengths)
						oWriter.Write((byte)iLength);

					int iBuffer = 0;
					int iBits = 0;
					foreach (byte b in bytIn)
					{
						for (int iBit = iLengths[b] - 1; iBit >= 0; iBit--)
						{
							iBuffer = (iBuffer << 1) | (int)((uCodes[b] >> iBit) & 1);
							if (++iBits == 8)
							{
								oWriter.Write((byte)iBuffer);
								iBuffer = 0;
								iBits = 0;
							}
						}
					}
					if (iBits > 0)
						oWriter.Write((byte)(iBuffer << (8 - iBits)));
				}
			}
			catch (Exception oException)
			{
				m_sLastError = "clsRENSAFENHuffman.EncodeFile: " + oException.Message;
				return 1;
			}
			return 0;
		}

		private int IndexOfLightest(List<long> cWeights, int iSkip)
		{
			int iLightest = -1;
			for (int i = 0; i < cWeights.Count; i++)
			{
				if (i != iSkip && (iLightest < 0 || cWeights[i] < cWeights[iLightest]))
					iLightest = i;
			}
			return iLightest;
		}
	}
}
