/*
 * Names three interface layout modes, each with a readable Description attribute for display.
 */
using System.ComponentModel;

namespace Dorvero.Core.Config
{
  public enum InterfaceDesignsState
  {
    [Description("Owner Document Interface")]
    OwnerDocumentInterface = 0,
    [Description("Multiple Document Interface")]
    MultipleDocumentInterface = 1,
    [Description("Single Document Interface")]
    SingleDocumentInterface = 2
  }
}
