using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Dorvero.Core.Communication;
using Dorvero.Core.Constants.Library;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using Dorvero.Core.MivaTra.SqlCreater;
using Dorvero.Core.MivaTra.SqlCreater.Library;
using Xunit;

namespace Core.Tests
{
    public class SqlCreaterTests
    {
        private static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);

        // A fixed-width definition line: each part is written at its column.
        private static string Row(int length, params object[] columnsAndTexts)
        {
            var line = new string(' ', length).ToCharArray();
            for (int i = 0; i < columnsAndTexts.Length; i += 2)
            {
                var text = (string)columnsAndTexts[i + 1];
                text.CopyTo(0, line, (int)columnsAndTexts[i], text.Length);
            }
            return new string(line);
        }

        private static string Field(string label, string size, string type, string table)
        {
            return Row(123, 4, label, 24, "F", 48, size, 52, "0001", 64, type, 99, table);
        }

        private static string Word(string shown, string code)
        {
            return Row(47, 4, shown, 24, "S", 27, code);
        }

        // The definition file: fields of tables ORDERS and ITEMS, then the operator words.
        private static string DefinitionFile()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllLines(file, new[]
            {
                Field("NAME", "0030", " ", "ORDERS"), Field("AMOUNT", "0010", "N", "ORDERS"), Field("AMOUNT", "0010", "N", "ITEMS"),
                Word("AND", "AND"), Word("OR", "OR"), Word("=", "="), Word("<>", "!="), Word(">=", "!<"), Word("<=", "!>"), Word("FROM", "!<"),
            });
            return file;
        }

        // The tabs of the active form name the tables; their titles come from the server.
        private static LogicMivaTra MivaTraWithTabs(int port)
        {
            CommunicationLogic.GetInstance().ChangeServer(new HostServer("127.0.0.1", port), false);
            const string form = "\0/char=28,29,30,42,88,0\0/comp=1,Contoso\0/prio=1,Main\0/form=3,129,24,80,0,4\0/tab =ORDERS,ITEMS\0/mess=0,0,0,\0";
            var parameter = new LogicDorveroParameter(new LogicCompose { Header = new Header("/enq?=", 129, "") }, Cp1252.GetBytes(form));
            var account = new KeyAccount("jdoe", "secret");
            account.SetUserId("JD");
            return new LogicMivaTra(parameter, account);
        }

        // J17: the definitions load, a query is broken down into condition filters and lines, and
        // BuildSql writes the same query back, a quoted value with its space included.
        [Fact]
        public void QueryIsBrokenDownIntoFiltersAndBuiltBack()
        {
            using (var server = new FrameServer("\0/mess=0,0,0,\0(0,1,2690,24,24)Orders\0", "\0/mess=0,0,0,\0(0,1,2690,24,24)Items\0"))
            {
                var query = "NAME = \"Smith Jones\" AND (B.AMOUNT >= 10 AND B.AMOUNT <= 20)";
                var mivaTra = MivaTraWithTabs(server.Port);
                var creater = new LogicSqlCreater(mivaTra, DefinitionFile(), query, true);

                Assert.StartsWith("\0/get =2,1,ORDERS", server.NextRequest());
                Assert.Equal(new[] { "Orders", "Items" }, new[] { creater.SqlTables[0].Name, creater.SqlTables[1].Name });
                Assert.Equal(2, creater.ConditionFilters.Count);
                Assert.Equal("Smith Jones", creater.ConditionFilters[0].FilterLines[0].FromValue);
                var range = creater.ConditionFilters[1].FilterLines[0];
                Assert.Equal(new object[] { 1, true, "10", "20" }, new object[] { creater.ConditionFilters[1].TabelId, range.Interval, range.FromValue, range.ToValue });
                Assert.Equal(query, creater.BuildSql());

                // A range left with one bound does not reach into the next statement.
                creater.BreakDownSql("B.AMOUNT <= 4");
                creater.BreakDownSql(query);
                Assert.Equal(query, creater.BuildSql());

                // A known table is not asked for again; a range opened on one word does not take
                // the next word's bound; an operator word means its operator; an incomplete
                // condition is dropped.
                creater.SqlTables.Add("ORDERS", 0);
                Assert.Equal(2, creater.SqlTables.Count);
                creater.BreakDownSql("NAME >= A AND B.AMOUNT >= 5");
                Assert.Equal("NAME >= A AND B.AMOUNT >= 5", creater.BuildSql());
                creater.BreakDownSql("B.AMOUNT FROM 10");
                Assert.Equal("B.AMOUNT >= 10", creater.BuildSql());
                creater.BreakDownSql("NAME =");
                Assert.Empty(creater.ConditionFilters);

                // Loading without waiting: a failed load leaves DataDone false and the process running.
                var failed = new LogicSqlCreater(mivaTra, DefinitionFile(), "NAME LIKE Smith", false);
                Assert.False(System.Threading.SpinWait.SpinUntil(() => failed.DataDone, 1000));
                CommunicationLogic.GetInstance().Close();
            }
        }

        // Excluded values join with AND, each as "<>"; a repeated word starts an OR group.
        [Fact]
        public void ExclusionsAndRepeatedWordsKeepTheirOperators()
        {
            using (var server = new FrameServer("\0/mess=0,0,0,\0(0,1,2690,24,24)Orders\0", "\0/mess=0,0,0,\0(0,1,2690,24,24)Items\0"))
            {
                var creater = new LogicSqlCreater(MivaTraWithTabs(server.Port), DefinitionFile(), true);
                var added = new List<ConditionFilter>();
                creater.ConditionFilters.ItemAdded += (s, e) => added.Add(e.Item);

                creater.BreakDownSql("NAME <> Smith AND NAME <> Jones");
                Assert.Single(added);
                Assert.Equal(ConditionMode.Exclude, added[0].ConditionMode);
                Assert.Equal("NAME <> Smith AND NAME <> Jones", creater.BuildSql());

                var second = creater.ConditionFilters.Add("NAME");
                second.FilterLines.Add(new FilterLine(second, "Brown"));
                Assert.Equal("(NAME <> Smith AND NAME <> Jones) OR (NAME = Brown)", creater.BuildSql());

                // A last group with no values adds nothing.
                var empty = creater.ConditionFilters.Add("NAME");
                empty.FilterLines.Add(new FilterLine(empty, ""));
                Assert.Equal("(NAME <> Smith AND NAME <> Jones) OR (NAME = Brown)", creater.BuildSql());
                CommunicationLogic.GetInstance().Close();
            }
        }
    }
}
