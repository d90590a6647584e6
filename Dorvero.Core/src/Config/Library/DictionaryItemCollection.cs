/*
 * A plain list of DictionaryItem entries, adding no behaviour of its own.
 */
using System.Collections.Generic;

namespace Dorvero.Core.Config.Library
{
  public class DictionaryItemCollection : List<DictionaryItem>
  {

  }
}
