/*
 * Disposable unit that writes params byte data and reads a requested byte count.
 */
using System;

namespace ZalraLix
{
	public interface IRS232Unit : IDisposable
	{
		void Write(params byte[] data);

		byte[] Read(int count);
	}
}
