using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Cipher of the save file. A block is "WRBL", the plain length (4 bytes, little endian), a
/// 16-byte random nonce, the data XORed with a keystream of HMAC-SHA256(key, nonce + counter)
/// blocks, and a 32-byte HMAC-SHA256 tag over all of it, so a wrong key or damaged data is refused.
/// </summary>
public class Warble
{
	private static readonly byte[] Magic = Encoding.ASCII.GetBytes("WRBL");
	private const int NonceSize = 16;
	private const int TagSize = 32;
	private const int HeaderSize = 8 + NonceSize;

	private byte[] StreamKey;
	private byte[] TagKey;

	public Warble(int key)
	{
		StreamKey = DeriveKey("stream", key);
		TagKey = DeriveKey("tag", key);
	}

	private static byte[] DeriveKey(string purpose, int key)
	{
		return SHA256.HashData(Encoding.ASCII.GetBytes("Warble:" + purpose + ":" + key));
	}

	/// <summary>
	/// Encrypts data into a new block; data itself is left as it is.
	/// </summary>
	public byte[] Encrypt(ref byte[] data)
	{
		int length = data == null ? 0 : data.Length;
		byte[] block = new byte[HeaderSize + length + TagSize];
		Buffer.BlockCopy(Magic, 0, block, 0, 4);
		BitConverter.TryWriteBytes(new Span<byte>(block, 4, 4), length);
		RandomNumberGenerator.Fill(new Span<byte>(block, 8, NonceSize));
		if (length > 0)
		{
			Buffer.BlockCopy(data, 0, block, HeaderSize, length);
		}
		ApplyKeystream(block, length);
		HMACSHA256.HashData(TagKey, new ReadOnlySpan<byte>(block, 0, HeaderSize + length)).CopyTo(block, HeaderSize + length);
		return block;
	}

	/// <summary>
	/// Decrypts a block made by Encrypt with the same key; null if data is no such block.
	/// </summary>
	public byte[] Decrypt(ref byte[] data)
	{
		if (data == null || data.Length < HeaderSize + TagSize)
		{
			return null;
		}
		for (int i = 0; i < 4; i++)
		{
			if (data[i] != Magic[i])
			{
				return null;
			}
		}
		int length = BitConverter.ToInt32(data, 4);
		if (length < 0 || length != data.Length - HeaderSize - TagSize)
		{
			return null;
		}
		byte[] tag = HMACSHA256.HashData(TagKey, new ReadOnlySpan<byte>(data, 0, HeaderSize + length));
		if (!CryptographicOperations.FixedTimeEquals(tag, new ReadOnlySpan<byte>(data, HeaderSize + length, TagSize)))
		{
			return null;
		}
		byte[] block = (byte[])data.Clone();
		ApplyKeystream(block, length);
		byte[] plain = new byte[length];
		Buffer.BlockCopy(block, HeaderSize, plain, 0, length);
		return plain;
	}

	/// <summary>
	/// XORs the length bytes after the header with the keystream of the block's nonce.
	/// </summary>
	private void ApplyKeystream(byte[] block, int length)
	{
		byte[] counterInput = new byte[NonceSize + 4];
		Buffer.BlockCopy(block, 8, counterInput, 0, NonceSize);
		byte[] stream = null;
		for (int i = 0; i < length; i++)
		{
			if (i % 32 == 0)
			{
				BitConverter.TryWriteBytes(new Span<byte>(counterInput, NonceSize, 4), i / 32);
				stream = HMACSHA256.HashData(StreamKey, counterInput);
			}
			block[HeaderSize + i] ^= stream[i % 32];
		}
	}
}
