/*
 * Turns user actions in the current Priority session into LogicMivaTra requests: menu lookups,
 * quick transactions by code, field help and page loads. Every request method builds a new
 * LogicMivaTra from a parameter and Priority.KeyAccount and returns the LogicDorveroParameter it
 * produces. Overloads funnel into one worker per family: the five-argument ItemLookUp taking a
 * string ctrl, the four-argument QuickTran and the five-argument RequestHelp. Menu lookups store
 * the chosen item in Priority.Menu.LastUsedItem before sending the request. QuickTran reports an
 * unknown transaction code through the QuickTranError event and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;

namespace Dorvero.Core.Session
{
    public class Command
    {
        public Command( Priority priority )
        {
            Priority = priority ?? throw new ArgumentNullException( "Priority" );
        }

        public Priority Priority { get; }

        /// <summary>
        /// Stores the item as last used, then asks for a list reply for the menu item and input
        /// text instead of a form.
        /// </summary>
        public LogicDorveroParameter ItemLoopUpList( ParameterMenuItem menuItem, string inputValue )
        {
            Priority.Menu.LastUsedItem = menuItem;
            LogicMivaTra extension = new LogicMivaTra( Priority.Parameter, Priority.KeyAccount );
            return extension.RequestListByMenu( menuItem, inputValue );
        }

        public LogicDorveroParameter ItemLookUp( ParameterMenuItem item )
        {
            Priority.Menu.LastUsedItem = item;
            LogicMivaTra extension = new LogicMivaTra( Priority.Parameter, Priority.KeyAccount );
            return extension.RequestFormByMenu( item );
        }

        public LogicDorveroParameter ItemLookUp( ParameterMenuItem item, string input )
        {
            return ItemLookUp( item, input, string.Empty, string.Empty, new List<qReply>() );
        }

        public LogicDorveroParameter ItemLookUp( ParameterMenuItem item, string input, string sender )
        {
            return ItemLookUp( item, input, string.Empty, sender, new List<qReply>() );
        }

        public LogicDorveroParameter ItemLookUp( ParameterMenuItem item, string input, pCtrl ctrl, string sender )
        {
            return ItemLookUp( item, input, ctrl, sender, new List<qReply>() );
        }

        /// <summary>
        /// A null ctrl becomes an empty string. Otherwise only its Value is passed on.
        /// </summary>
        public LogicDorveroParameter ItemLookUp( ParameterMenuItem item, string input, pCtrl ctrl, string sender, List<qReply> replies )
        {
            string valueCtrl = string.Empty;
            if ( ctrl != null )
            {
                valueCtrl = ctrl.Value;
            }
            return ItemLookUp( item, input, valueCtrl, sender, replies );
        }

        public LogicDorveroParameter ItemLookUp( ParameterMenuItem item, string input, string ctrl, string sender, List<qReply> replies )
        {
            Priority.Menu.LastUsedItem = item;
            LogicMivaTra extension = new LogicMivaTra( Priority.Parameter, Priority.KeyAccount );
            return extension.RequestFormByMenu( item, input, ctrl, sender, replies );
        }

        /// <summary>
        /// Uses the session's own Priority.Parameter as the request parameter.
        /// </summary>
        public LogicDorveroParameter QuickTran( string value )
        {
            return QuickTran( Priority.Parameter, value );
        }
        /// <summary>
        /// The first four characters are the transaction code and the rest is the search value, so
        /// "AB12xyz" becomes tran "AB12" and search "xyz". A value shorter than four characters
        /// makes Substring throw. systemCall is true when the session Priority.Number is not 1, and
        /// it is read from this.Priority, not from the dorveroParameter argument.
        /// </summary>
        public LogicDorveroParameter QuickTran( LogicDorveroParameter dorveroParameter, string value )
        {
            return QuickTran( dorveroParameter, value.Substring( 0, 4 ), value.Substring( 4 ), !( this.Priority.Parameter.Priority.Number == 1 ) );
        }

        public LogicDorveroParameter QuickTran( string value, bool systemCall )
        {
            return QuickTran( Priority.Parameter, value, systemCall );
        }

        /// <summary>
        /// The caller chooses systemCall. The value is split into a four-character code and a
        /// remainder, as in the overload above.
        /// </summary>
        public LogicDorveroParameter QuickTran( LogicDorveroParameter dorveroParameter, string value, bool systemCall )
        {
            return QuickTran( dorveroParameter, value.Substring( 0, 4 ), value.Substring( 4 ), systemCall );
        }

        public LogicDorveroParameter QuickTran( string tran, string seatchValue )
        {
            return QuickTran( Priority.Parameter, tran, seatchValue );
        }
        /// <summary>
        /// Here systemCall is true only when the session Priority.Number equals 1.
        /// </summary>
        public LogicDorveroParameter QuickTran( LogicDorveroParameter dorveroParameter, string tran, string seatchValue )
        {
            return QuickTran( dorveroParameter, tran, seatchValue, Priority.Parameter.Priority.Number == 1 );
        }

        /// <summary>
        /// Raised when a non-system call names a code that has no base menu item.
        /// </summary>
        public event EventHandler<QuickTranErrorEventArgs> QuickTranError;
        protected virtual void OnQuickTranError( int errorNo, int errorType, string errorMsg )
        {
            QuickTranError?.Invoke( this, new QuickTranErrorEventArgs( errorNo, errorType, errorMsg ) );
        }

        /// <summary>
        /// Worker for every QuickTran overload. A code that has a base menu item opens that item's
        /// layout form. Without one, only system calls go on, and the code itself chooses the form.
        /// </summary>
        public LogicDorveroParameter QuickTran( LogicDorveroParameter dorveroParameter, string tran, string seatchValue, bool systemCall )
        {
            LogicMivaTra extension = new LogicMivaTra( dorveroParameter, Priority.KeyAccount );
            ParameterMenuItem item = this.Priority.Menu.BaseMenuItem( tran );
            if ( !systemCall && item == null )
            {
                // Sends error 407, type 64, with the localized text for 407. Callers must be ready
                // for the null return.
                OnQuickTranError( 407, 64, Priority.Language.GetString( 407 ) );
                return null;
            }
            string formid = string.Empty;

            if ( item == null )
            {
                // The first character selects a fixed form number, and the remaining characters
                // plus ComparySystemName replace the caller's search value. For example, "H123"
                // gives form 533 and search "123" followed by the system name. An empty tran
                // throws at tran[0].
                switch ( tran[ 0 ] )
                {
                    case 'H':
                        formid = Dorvero.Core.Constants.Functions.ConvertFormId( 533 );
                        seatchValue = tran.Substring( 1 ) + Priority.Parameter.Version.ComparySystemName;
                        break;
                    case 'h':
                        formid = Dorvero.Core.Constants.Functions.ConvertFormId( 936 );
                        seatchValue = tran.Substring( 1 ) + Priority.Parameter.Version.ComparySystemName;
                        break;
                    case 'J':
                    case 'j':
                        formid = Dorvero.Core.Constants.Functions.ConvertFormId( 559 );
                        seatchValue = tran.Substring( 1 ) + Priority.Parameter.Version.ComparySystemName;
                        break;
                    case 'E':
                    case 'e':
                        formid = Dorvero.Core.Constants.Functions.ConvertFormId( 200 );
                        seatchValue = tran.Substring( 1 ) + Priority.Parameter.Version.ComparySystemName;
                        break;
                    default:
                        // Any other code is used as the form id as it stands, and the caller's
                        // search value is kept.
                        formid = tran;
                        break;
                }
            }
            else
            {
                formid = Dorvero.Core.Constants.Functions.ConvertFormId( item.Layout );
            }
            return extension.QuickTran( dorveroParameter, formid, seatchValue, "TForm6" );
        }

        /// <summary>
        /// Same as the keyed overload with an empty key. It goes straight to QuickTran with no menu
        /// check and no error event.
        /// </summary>
        public LogicDorveroParameter GetForm( LogicDorveroParameter dorveroParameter, string formId )
        {
            return GetForm( dorveroParameter, formId, string.Empty );
        }

        public LogicDorveroParameter GetForm( LogicDorveroParameter dorveroParameter, string formId, string key )
        {
            LogicMivaTra extension = new LogicMivaTra( dorveroParameter, Priority.KeyAccount );
            return extension.QuickTran( dorveroParameter, formId, key );
        }

        /// <summary>
        /// A positive FormId overwrites Form.Number on the caller's parameter before the request.
        /// Zero or a negative FormId keeps the current number.
        /// </summary>
        public LogicDorveroParameter RequestDocu( LogicDorveroParameter parameter, int FormId, ParameterField field )
        {
            if ( FormId > 0 )
            {
                parameter.AktivUnit.Form.Number = FormId;
            }
            return RequestHelp( parameter, field, false, false, true );
        }

        public LogicDorveroParameter RequestHelp( LogicDorveroParameter parameter, ParameterField field )
        {
            return RequestHelp( parameter, field, false, false, false );
        }

        public LogicDorveroParameter RequestHelp( LogicDorveroParameter parameter, ParameterField field, bool altSeatch )
        {
            return RequestHelp( parameter, field, altSeatch, false, false );
        }

        public LogicDorveroParameter RequestHelp( LogicDorveroParameter parameter, ParameterField field, bool altSeatch, bool doubleLoop )
        {
            return RequestHelp( parameter, field, altSeatch, doubleLoop, false );
        }

        /// <summary>
        /// Worker for all help requests. With a null field, pos stays 0 and pkValue and ref1 stay
        /// empty.
        /// </summary>
        public LogicDorveroParameter RequestHelp( LogicDorveroParameter parameter, ParameterField field, bool altSeatch, bool doubleLoop, bool docuRun )
        {
            LogicMivaTra extension = new LogicMivaTra( parameter, Priority.KeyAccount );
            int pos = 0;
            string pkValue = string.Empty;
            string ref1 = string.Empty;

            if ( field != null )
            {
                // Row-major screen offset. In a work area 80 wide, X=5 and Y=2 give 2*80+5 = 165.
                pos = ( field.Y ) * field.Owner.Form.WorkArea.X + field.X;

                // A field with an alternative index and AltParam 0 takes its key from the field at
                // that index.
                if ( ( field.Altenative > 0 ) && ( field.AltParam == 0 ) )
                {
                    pkValue = field.Owner.Fields[ field.Altenative ].DorveroLinkValue;
                }
                else
                {
                    pkValue = field.DorveroLinkValue;
                }
                if ( altSeatch )
                {
                    // Alternative search overrides the key chosen above with "=" plus the field's
                    // own link value.
                    pkValue = "=" + field.DorveroLinkValue;
                }
                // ref1 becomes the value of the nearest earlier field that is not a KeyWord. It
                // stays empty if there is none.
                for ( int i = field.Owner.Fields.IndexOf( field ) - 1; ( i >= 0 ); i-- )
                {
                    if ( field.Owner.Fields[ i ].Type != ParameterFieldType.KeyWord )
                    {
                        ref1 = field.Owner.Fields[ i ].DorveroValue;
                        break;
                    }
                }
            }

            List<Dorvero.Core.MivaTra.Compose.Library.Trailer> trailers = new List<Dorvero.Core.MivaTra.Compose.Library.Trailer>();
            trailers.Add( new Dorvero.Core.MivaTra.Compose.Library.Trailer( "par", parameter.PAR.ToString() ) );

            if ( docuRun )
            {
                // A documentation run passes the extra argument 4 and returns at once, so it never
                // retries.
                return extension.LoadFieldHelp( field, pos, pkValue, ref1, trailers, 4 );
            }

            LogicDorveroParameter dorveroParameter = extension.LoadFieldHelp( field, pos, pkValue, ref1, trailers );

            // When the form type is neither 3 nor 12 and the reply has no list items, the request
            // is sent once more with altSeatch flipped. Passing doubleLoop true on that retry
            // stops any further recursion.
            if ( ( ( parameter.AktivUnit.Form.Type != 3 )
                && ( parameter.AktivUnit.Form.Type != 12 ) )
                && ( dorveroParameter.ListItems.Count < 1 )
                && ( !doubleLoop ) )
            {
                return RequestHelp( parameter, field, !altSeatch, true );
            }

            return dorveroParameter;
        }

        /// <summary>
        /// Loads the page at pageIndex through a LogicMivaTra built on the given parameter.
        /// </summary>
        public LogicDorveroParameter GetPageByIndex( LogicDorveroParameter parameter, int pageIndex )
        {
            LogicMivaTra extension = new LogicMivaTra( parameter, Priority.KeyAccount );
            return extension.LoadFormByPageIndex( pageIndex );
        }
    }
}
