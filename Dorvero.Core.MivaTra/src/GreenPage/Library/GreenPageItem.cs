/*
 * A line of the page: its own index, code and title, the options parsed for it, and the option the
 * user has chosen. The constructor takes its fields by column position from a tab-split row and
 * also writes page-wide values into the owner's LogicGreenPage. Choosing an option goes through
 * SetSelectedItem, which keeps the previous choice and raises SelectedOptionUpdated. Check uses
 * the owning collection to find exclusion conflicts in both directions and throws CheckException
 * listing suggested alternatives. Options raise ExcludedChanged and IncludedChanged through the
 * two public On methods.
 */
using System;
using System.Collections.Generic;

using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class GreenPageItem
    {
        /// <summary>
        /// Backing field for SelectedOption; a change moves the old value into LastSelectedOption.
        /// </summary>
        GreenPageOptionItem _selectedOption;
        public GreenPageCollection Owner { get; } = null;
        public int Index { get; } = -1;
        public bool Option { get; } = false;
        public GreenPageItem(GreenPageCollection owner, string[] lines)
        {
            Owner = owner ?? throw new System.ArgumentNullException("GreenPageCollection");
            Options = new GreenPageOptionItemCollection(this);
            _selectedOption = null;
            // Looping over every index and switching keeps the assignments tied to column numbers;
            // a short row simply leaves the later fields at their defaults.
            for (int index = 0; index < lines.Length; index++)
            {
                switch (index)
                {
                    case 0:
                        owner.LogicGreenPage.Id = lines[index].TrimEnd();
                        break; // lines[0]
                    case 1:
                        owner.LogicGreenPage.Title = lines[index].TrimEnd();
                        break; // lines[1]
                    case 2:
                        owner.LogicGreenPage.BasePris = Functions.GetIntValue(lines[index], 0);
                        break; // lines[2]
                    case 3:
                        Index = Functions.GetIntValue(lines[index], 0);
                        break; // lines[3]
                    case 4:
                        // Any first character other than 'N' marks the line as an option line.
                        Option = lines[index][0] != 'N';
                        break; // lines[4]
                    case 5:
                        Code = lines[index].TrimEnd();
                        break; // code lines[5]
                    case 6:
                        Title = lines[index].TrimEnd();
                        break;// title lines[6]
                    case 20:
                        owner.LogicGreenPage.CoverageGoundPris = Functions.GetIntValue(lines[index], 0);
                        break;// lines[20]
                }
            }
        }
        public GreenPageOptionItemCollection Options { get; }
        public GreenPageOptionItem LastSelectedOption { get; set; }
        public GreenPageOptionItem SelectedOption
        {
            get => _selectedOption;
            // Only a real change updates LastSelectedOption, and setting the property raises no
            // event; SetSelectedItem adds the event.
            set
            {
                if (_selectedOption == value)
                    return;
                LastSelectedOption = _selectedOption;
                _selectedOption = value;
            }
        }
        string Code { get; }
        public string Title { get; }
        /// <summary>
        /// A line counts as non-empty when it has a title, or when its selected option has both a
        /// unit and a text code; otherwise it is empty when no option has a title.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (!string.IsNullOrEmpty(Title)) return false;
                if (SelectedOption != null && SelectedOption.IsEnhedUnit && SelectedOption.IsCodeUnit)
                    return false;
                return Options.IsEmpty;
            }
        }
        public event EventHandler<SelectedOptionEventArgs> SelectedOptionUpdated;
        protected virtual void OnSelectedOptionUpdated(GreenPageOptionItem item)
        {
            SelectedOptionUpdated?.Invoke(this, new SelectedOptionEventArgs(item));
        }
        public event EventHandler<ExcludeStateEventArgs> ExcludedChanged;
        public virtual void OnExcludedChanged(GreenPageOptionItem greenPageOptionItem, bool state)
        {
            ExcludedChanged?.Invoke(this, new ExcludeStateEventArgs(greenPageOptionItem, state));
        }
        public event EventHandler<IncludeStateEventArgs> IncludedChanged;
        public virtual void OnIncludedChanged(GreenPageOptionItem greenPageOptionItem, bool state)
        {
            IncludedChanged?.Invoke(this, new IncludeStateEventArgs(greenPageOptionItem, state));
        }

        /// <summary>
        /// Duplicates are judged by option Index only; the stored object is a copy owned by this
        /// item, made by GreenPageOptionItemCollection.Add.
        /// </summary>
        public void AddOption(GreenPageOptionItem item)
        {
            if (Options.Find(x => x.Index == item.Index) != null)
                return;
            Options.Add(item);
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Title))
                return Title + ": " + SelectedOption?.ToString();
            return SelectedOption?.ToString() ?? "";
        }
        /// <summary>
        /// Returns the first option of this line that the rule does not list, or null when the rule
        /// lists them all.
        /// </summary>
        public GreenPageOptionItem ExcludeOn(ExcludeItem excludeItem) => Options.GetFirstFree(excludeItem.Options);
        /// <summary>
        /// Builds a list of conflicts for choosing keyItem and throws CheckException if that list
        /// is not empty. The first half looks for other lines whose current choice excludes
        /// keyItem. The second half looks for keyItem's own rules that hit a current choice on
        /// another line. Each conflict is recorded as the alternative option ExcludeOn suggests,
        /// which may be null.
        /// </summary>
        public void Check(GreenPageOptionItem keyItem)
        {
            List<GreenPageOptionItem> conflicts = new List<GreenPageOptionItem>();
            if (Owner.CanExclude(keyItem.Owner.Index, keyItem.Index))
            {
                var whoCanExcludes = Owner.WhoCanExclude(keyItem.Owner.Index, keyItem.Index);
                foreach (var item in whoCanExcludes)
                {
                    ExcludeItem excludeItem = new ExcludeItem($"{item.Index}({item.SelectedOption.Index})");

                    GreenPageOptionItem option = item.ExcludeOn(excludeItem);
                    conflicts.Add(option);
                }
            }

            if (keyItem.HasExclude)
            {
                foreach (var excludeItem in keyItem.Excludes)
                {
                    // Each rule's LineIndex is expected to name an item in the collection, because
                    // the found item is used directly.
                    GreenPageItem greenPageItem = Owner.Find(x => x.Index == excludeItem.LineIndex);

                    if (greenPageItem.SelectedOption == null || !excludeItem.HasIndex(greenPageItem.SelectedOption.Index))
                        continue;

                    GreenPageOptionItem option = greenPageItem.ExcludeOn(excludeItem);
                    conflicts.Add(option);
                }
            }

            if(conflicts.Count > 0)
                throw new CheckException(conflicts, keyItem);
        }
        /// <summary>
        /// Raises SelectedOptionUpdated even when the item was already selected, whereas
        /// LastSelectedOption only changes on a real change.
        /// </summary>
        public void SetSelectedItem(GreenPageOptionItem item)
        {
            SelectedOption = item;
            OnSelectedOptionUpdated(item);
        }
    }
}
