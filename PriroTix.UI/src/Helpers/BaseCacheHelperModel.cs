/*
 * Holds a cache entry's last-checked and last-modified times. The generic subclass adds the cached
 * payload as Data of type T.
 */
using System;
using PriroTix.UI.Models;

namespace PriroTix.UI.Helpers
{
    public class BaseCacheHelperModel : ExtendedBindableObject
    {
        #region Properties

        public DateTimeOffset? LastChecked { get; set; }
        public DateTimeOffset? LastModified { get; set; }

        #endregion
    }

    public class BaseCacheHelperModel<T> : BaseCacheHelperModel
    {
        #region Properties

        public T Data { get; set; }

        #endregion
    }
}
