/*
 * Splits one line on '+' into fields: the first yields Tran and, through Functions.ConvertFormId,
 * Layout; the second LabelId, falling back to 0; the third Title.
 */
using Dorvero.Core.Constants;
using System;

namespace Dorvero.Core.Config.Library
{
 public class Obs
 {
  private string[] @lineA;

  public Obs(string @line)
  {
   lineA = line.Split('+');
  }

  public int Layout => Functions.ConvertFormId(lineA[0]);
  public string Tran => lineA[0];
  public int LabelId => Functions.GetIntValue(lineA[1], 0);
  public string Title => lineA[2];
 }
}
