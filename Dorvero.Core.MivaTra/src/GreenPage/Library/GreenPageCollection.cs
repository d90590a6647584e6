/*
 * Builds a page of lines from tab-separated text rows and answers page-wide questions about
 * exclusion rules. The first row added becomes the page header. Each later row is grouped by its
 * line index (column 3) into a GreenPageItem and also contributes one GreenPageOptionItem to it.
 * The Who/What queries walk all items and their options to find rules that target a given line and
 * option. GreenPageItem.Check and GreenPageOptionItem.ExcludedIncluded rely on these queries.
 */
using System.Collections.Generic;

using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.DorveroParameter;

namespace Dorvero.Core.MivaTra.GreenPage.Library
{
    public class GreenPageCollection : List<GreenPageItem>
    {
        /// <summary>
        /// Caches the longest item title; it is filled lazily by GetMaxTitleString.
        /// </summary>
        string titleMax;
        public bool SilentUpdate { get; set; } = false;
        /// <summary>
        /// The parameterless constructor creates its own LogicGreenPage, so page-wide values
        /// written by items go to that private instance.
        /// </summary>
        public GreenPageCollection()
        {
            LogicGreenPage = new LogicGreenPage(new LogicDorveroParameter());
            titleMax = string.Empty;
        }
        public GreenPageCollection(LogicGreenPage logicGreenPage) 
        {
            LogicGreenPage = logicGreenPage ?? throw new System.ArgumentNullException("LogicGreenPage");
            titleMax = string.Empty;
        }
        public LogicGreenPage LogicGreenPage { get; }
        /// <summary>
        /// Hides List.Add, so a row added through this overload is split into columns; code that
        /// holds the object as a List&lt;GreenPageItem&gt; reaches the inherited Add instead.
        /// </summary>
        public new void Add(string line)
        {
            // While Header is null or empty the row is taken as the header, with its newlines
            // turned into spaces, and no item is created from it.
            if (string.IsNullOrEmpty(LogicGreenPage.Header))
            {
                LogicGreenPage.Header = line.Replace(System.Environment.NewLine, " ");
                return;
            }
            string[] lines = line.Replace(System.Environment.NewLine, "").Split('\t');
            // Rows that share column 3 share one item. For example, two rows with "2" in that
            // column produce one item holding two options.
            GreenPageItem item = Find(x => x.Index == Functions.GetIntValue(lines[3], 0));
            if (item == null)
            {
                // Creating an item also writes columns 0, 1, 2 and 20 into the shared
                // LogicGreenPage, so the most recently created item sets those page values.
                item = new GreenPageItem(this, lines);
                base.Add(item);
            }

            // AddOption ignores an option whose index (column 7) already exists on the item, so a
            // repeated row adds nothing.
            item.AddOption(
                new GreenPageOptionItem(
                    Functions.GetIntValue(lines[7], 0),// index
                    lines[8],// input
                    lines[19], // beregn0
                    lines[11],// enhed
                    lines[12],// pris
                    lines[13],// textCode
                    lines[14],// text
                    lines[15],// textDefault
                    lines[18], // prisPerCode
                    lines[19], // basisPris
                    lines[22], // beregn1
                    lines[20], // costPris1
                    lines[21], // costPris2
                    lines[22], // costPris3
                    lines[23], // exclude
                    lines[24], // note
                    lines[25], // mgd
                    lines[9], // nl
                    lines[10]// title
                    ));
        }
        /// <summary>
        /// The result is worked out only while the cache is empty and is then returned as is, even
        /// if items are added later. Because of the "&lt;" test, a later title of equal length
        /// replaces an earlier one.
        /// </summary>
        public string GetMaxTitleString()
        {
            if (string.IsNullOrEmpty(titleMax))
            {
                foreach (var item in this)
                {
                    if (item.Title.Length < titleMax.Length)
                        continue;
                    titleMax = item.Title;
                }
            }
            return titleMax;
        }
        public bool WillExclude(int lineIndex, int optionIndex) => WhoWillExclude(lineIndex, optionIndex).Count > 0;
        /// <summary>
        /// Looks at every option of every item, selected or not. One item can appear several times,
        /// once per matching rule, and inactive rules are counted too.
        /// </summary>
        public List<GreenPageItem> WhoWillExclude(int lineIndex, int optionIndex)
        {
            List<GreenPageItem> result = new List<GreenPageItem>();
            foreach (GreenPageItem greenPageItem in this)
            {
                foreach (GreenPageOptionItem optionItem in greenPageItem.Options)
                {
                    foreach (var excludeItem in optionItem.Excludes.FindAll(x => x.LineIndex == lineIndex))
                    {
                        if (excludeItem.HasIndex(optionIndex))
                            result.Add(greenPageItem);
                    }
                }
            }

            return result;
        }
        public bool CanExclude(int lineIndex, int optionIndex) => WhoCanExclude(lineIndex, optionIndex).Count > 0;
        /// <summary>
        /// Unlike WhoWillExclude, only each item's currently selected option is considered, so this
        /// reflects the choices actually in effect.
        /// </summary>
        public List<GreenPageItem> WhoCanExclude(int lineIndex, int optionIndex)
        {
            List<GreenPageItem> result = new List<GreenPageItem>();
            foreach (GreenPageItem greenPageItem in this)
            {
                if (greenPageItem.SelectedOption == null)
                    continue;
                foreach (var excludeItem in greenPageItem.SelectedOption.Excludes.FindAll(x => x.LineIndex == lineIndex))
                {
                    if (excludeItem.HasIndex(optionIndex))
                        result.Add(greenPageItem);
                }
            }

            return result;
        }

        /// <summary>
        /// Through IsSet, only the first rule per target line in each option is checked.
        /// </summary>
        public List<GreenPageOptionItem> WhatOptionsCanExclude(int lineIndex, int optionIndex)
        {
            List<GreenPageOptionItem> list = new List<GreenPageOptionItem>();
            foreach (GreenPageItem greenPageItem in this)
            {
                foreach (var item in greenPageItem.Options.IsSet(lineIndex, optionIndex))
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
