/*
 * Wraps a plus-separated line and reads its fields on demand, re-reading the split array on each
 * access.
 */
using System;
using Dorvero.Core.Constants;

namespace Dorvero.Core.Config.Library
{
  public class Obs
  {

    public Obs (String line)
    {
      // For example, "AB+12+Text" gives Tran "AB", LabelId 12 and Title "Text".
      lineA = line.Split('+');
      }

      private string[] lineA;

      public int Layout
    {
      // Layout is derived from the same first segment that Tran returns.
      get { return Functions.ConvertFormId(lineA[0]); }
    }

    public string Tran
    {
      get { return lineA[0]; }
    }

    public int LabelId
    {
      get { return Functions.GetIntValue(lineA[1], 0); }
    }

    public string Title
    {
      get { return lineA[2]; }
    }


    }
}
