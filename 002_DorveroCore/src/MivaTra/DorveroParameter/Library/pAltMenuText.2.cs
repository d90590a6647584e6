using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class pAltMenuText
    {
        public string Text
        {
            get;
            private set;
        }

        public int ParentPage
        {
            get;
            private set;
        }

        public int id
        {
            get;
            private set;
        }
              
        public pAltMenuText(string value, int parent)
        {
            ParentPage = parent;
            if (value == "null" || value == null)
            {
                return;
            }
            var start = value[0];
            if (start == '0')
            {
                Text = value.Substring(1);
            }
            else if(start == '1')
            {
                id = Functions.GetIntValue(value.Substring(1), 0);
            }
        }
        
    }
}
