/*
 * Groups the parts of one parameter unit: form, web page, message, replies, page, tabs and
 * controls, plus field and button collections that receive this unit as their owner. It also
 * computes page indexes and a combined dirty flag.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class ParameterUint
    {
        public pForm Form { get; set; }
        public pWeb Web { get; set; }
        public ParameterMessage Message { get; set; }

        public List<qReply> Replys { get; set; }
        public pPage Page { get; set; }
        public List<ParameterTab> tab = new List<ParameterTab>();
        public List<pCtrl> ctrl = new List<pCtrl>();
        public ParameterUint(pForm form, LogicDorveroParameter dorveroParameter)
        {
            Replys = new List<qReply>();
            Form = form;
            Fields = new FieldCollection(this);
            Buttons = new ButtonCollection(this);
            this.DorveroParameter = dorveroParameter;
        }
        public ButtonCollection Buttons { get; }
        public FieldCollection Fields { get; }
        public LogicDorveroParameter DorveroParameter { get; }
        public bool Dirty
        {
            get
            {
                // Uses the non-short-circuit &, so both Fields.Dirty and Buttons.Updateable are
                // always evaluated.
                return Fields.Dirty & Buttons.Updateable;
            }
        }

        /// <summary>
        /// With no Page set this returns 0. Otherwise it is the current page plus one, so page 3
        /// gives 4.
        /// </summary>
        public int NextPageIndex
        {
            get
            {
                if (Page == null)
                    return 0;
                return (Page.Page + 1);
            }
        }
        /// <summary>
        /// With no Page set this returns 0. Otherwise it is the current page minus one, so page 0
        /// gives -1.
        /// </summary>
        public int PreviousPageIndex
        {
            get
            {
                if (Page == null)
                    return 0;
                return (Page.Page - 1);
            }
        }
    }
}
