/*
 * Keeps session cookies, each a byte array tagged with a Guid string, with at most one marked
 * active by its Guid. Add makes the new entry active, Swap and Reset change or clear that choice,
 * and Cookie, IsEmpty and Update act on whichever entry Aktiv finds.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.Communication
{
    public class CookieColliection : List<DorveroCookie>
    {
        private string _aktivGuid;

        public CookieColliection()
        {
            _aktivGuid = string.Empty;
        }

        public byte[] Cookie
        {
            get
            {
                if (Aktiv == null)
                    return new byte[0];
                return Aktiv.Cookie;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return Aktiv == null || Aktiv.Cookie.Length == 0 || string.IsNullOrEmpty(_aktivGuid);
            }
        }

        public DorveroCookie Aktiv
        {
            // Finds the first entry with the active Guid; an unknown or cleared Guid gives null,
            // and Cookie then returns an empty array.
            get { return Find(x => x.Guid.Equals(_aktivGuid)); }
        }

        /// <summary>
        /// These methods are hidden with new, so calls made through a List&lt;DorveroCookie&gt;
        /// reference skip the tracking of the active Guid.
        /// </summary>
        public new void Add(DorveroCookie item)
        {
            base.Add(item);
            _aktivGuid = item.Guid;
        }

        public new void Remove(DorveroCookie item)
        {
            // Clears the active choice even when the removed entry was not the active one.
            base.Remove(item);
            _aktivGuid = string.Empty;
        }

        public void Swap(string guid)
        {
            if (_aktivGuid != guid)
            {
                _aktivGuid = guid;
            }
        }

        public void Update(byte[] cookie)
        {
            if (Aktiv == null)
                return;
            Aktiv.Cookie = cookie;
        }

        public void Reset()
        {
            _aktivGuid = string.Empty;
        }

        public void Remove(string guid)
        {
            DorveroCookie item = Find(x => x.Guid.Equals(guid));
            if (item == null)
                return;
            Remove(item);
        }

    }

    public class DorveroCookie
    {
        public DorveroCookie(string guid, byte[] cookie)
        {
            Guid = guid ?? throw new ArgumentNullException("guid");
            Cookie = cookie;
        }

        public byte[] Cookie { get; set; }

        public string Guid { get; set; }
    }
}
