/*
 * Lists the three document interface modes, each carrying a readable Description attribute.
 */
using System.ComponentModel;

namespace Dorvero.Core.Config
{
 public enum InterfaceDesignsState
 {
  [Description("Owner Document Interface")]
  OwnerDocumentInterface,
  [Description("Multiple Document Interface")]
  MultipleDocumentInterface,
  [Description("Single Document Interface")]
  SingleDocumentInterface
 }
}
