/*
 * Wraps an asset with an optional level of detail together with a set of disposable children. On
 * explicit disposal it disposes the children first and then the base resource.
 */
using System;
using System.Collections.Generic;

namespace Evrerel
{
    public class LODComplexResource<T> : LODResource<T> where T : class
    {
        private bool isDisposed;
        /// <summary>
        /// The sequence is stored as given, so a lazily built enumerable is only enumerated when
        /// disposal happens.
        /// </summary>
        private IEnumerable<IDisposable> children;

        public LODComplexResource(T asset, int? lod, IEnumerable<IDisposable> childrenArg)
            : base(asset, lod)
        {
            children = childrenArg;
        }

        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            // Children are disposed only when disposing is true, and a null collection is skipped.
            if (disposing && children != null)
            {
                foreach (var child in children)
                {
                    child.Dispose();
                }
            }

            base.Dispose(disposing);
            isDisposed = true;
        }
    }
}
