/*
 * Holds an asset with an optional level of detail and drops the reference on disposal, with a
 * finalizer as fallback.
 */
using System;

namespace Evrerel
{
	public abstract class LODResource<T> : IDisposable
		where T : class
	{
		private bool isDisposed;

		public LODResource(T asset, int? lod)
		{
			Asset = asset;
			LOD = lod;
		}

		public T Asset { get; private set; }
		public int? LOD { get; private set; }

		~LODResource()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Every call after the first does nothing.
			if(isDisposed) return;

			Asset = null;

			isDisposed = true;
		}
	}
}
