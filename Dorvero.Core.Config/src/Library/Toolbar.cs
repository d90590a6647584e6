/*
 * Pairs toolbar names with a visibility flag and lets a list of them answer by name whether a
 * toolbar is enabled or where it sits.
 */
using System;
using System.Collections.Generic;

namespace Dorvero.Core.Config.Library
{
 public class Toolbar
 {
  public string NameId { get; private set; }
  public bool Visible { get; private set; }

  public Toolbar(string Name, int Value)
  {
   NameId = Name;
   Visible = false;
   // Only the value 1 makes a toolbar visible; 0, 2 or -1 all leave it hidden.
   if (Value == 1) Visible = true;
  }
 }

 public class ToolbarCollection : List<Toolbar>
 {
  public bool IsEnabled(string nameId)
  {
   Toolbar toolbar = this.Get(nameId);

   // A name missing from the list counts as enabled, so only toolbars listed as hidden are turned
   // off.
   return ((toolbar is null) || (toolbar.Visible));
  }

  public Toolbar Get(string nameId) =>
    Find(x => (x.NameId.Equals(nameId)));

  public int GetIndex(string nameId)
  {
   // For an unknown name Get returns null and IndexOf gives -1.
   return IndexOf(this.Get(nameId));
  }
 }
}
