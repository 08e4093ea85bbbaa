/*
 * Material resource that, on its first dispose, queues destruction of its material through
 * Dispatcher and then hands off to the complex base to handle its children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel
{
    public class LODMaterial : LODComplexResource<Material>
    {
        private bool isDisposed;

        public LODMaterial(Material material, int? lod, IEnumerable<IDisposable> childrenArg)
            : base(material, lod, childrenArg)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            // The material is copied into a local so the queued lambda captures it directly rather
            // than this instance. Destroy is queued even when disposing is false.
            var material = Asset;
            Dispatcher.Add(() => UnityEngine.Object.Destroy(material));

            base.Dispose(disposing);
            isDisposed = true;
        }
    }
}
