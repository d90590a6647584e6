/*
 * Keeps cookies in a list and marks one of them as active by its Guid. Add makes the new item
 * active, Swap changes the active entry, Update replaces its bytes and Reset clears the choice,
 * and each of these raises DorveroCookieChanged with whatever Aktiv returns at that point.
 * Removing by Guid goes through Remove by item, which resets the choice first when the active
 * entry is removed.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.Communication.Library
{
  public class CookieColliection : List<DorveroCookie>
  {
    #region Fields (1) 

    private string _aktivGuid;

    #endregion Fields 

    public event EventHandler<DorveroCookieEventArgs> DorveroCookieChanged;

    protected virtual void OnDorveroCookieChanged(DorveroCookie item)
    {
      DorveroCookieChanged?.Invoke(this, new DorveroCookieEventArgs(item));
    }



    public CookieColliection()
    {
      _aktivGuid = string.Empty;
    }

    public byte[] Cookie
    {
      get
      {
        if (Aktiv == null)
        {
          return new byte[0];
        }
        return Aktiv.Cookie;
      }
    }


    public bool IsEmpty
    {
      // True when there is no active item, when the active item has no bytes, or when no active
      // Guid is set.
      get { return Aktiv == null || Aktiv.Cookie.Length == 0 || string.IsNullOrEmpty(_aktivGuid); }
    }

    public DorveroCookie Aktiv
    {
      get
      {
        return Find(x => x.Guid.Equals(_aktivGuid));
      }
    }

    /// <summary>
    /// Hides List.Add with new, so a call made through a List&lt;DorveroCookie&gt; reference
    /// neither selects the item nor raises the event.
    /// </summary>
    public new void Add(DorveroCookie item)
    {
      base.Add(item);
      _aktivGuid = item.Guid;
      OnDorveroCookieChanged(Aktiv);
    }


    public new void Remove(DorveroCookie item)
    {
      if (item.Guid.Equals(_aktivGuid))
      {
        Reset();
      }

      base.Remove(item);
    }


    public void Swap(string guid)
    {
      // A Guid that is already active, or that is not in the list, changes nothing and raises no
      // event.
      if (_aktivGuid == guid || !Exists(x => x.Guid.Equals(guid)))
      {
        return;
      }

      _aktivGuid = guid;
      OnDorveroCookieChanged(Aktiv);
    }

    public void Update(byte[] cookie)
    {
      if (Aktiv == null)
      {
        return;
      }

      Aktiv.Cookie = cookie;
      OnDorveroCookieChanged(Aktiv);
    }

    public void Reset()
    {
      _aktivGuid = string.Empty;
      OnDorveroCookieChanged(Aktiv);
    }

    public void Remove(string guid)
    {
      DorveroCookie temp = Find(x => x.Guid == guid);

      if (temp == null)
      {
        return;
      }

      Remove(temp);
    }
  }
}
