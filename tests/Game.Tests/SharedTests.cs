/*
 * Checks shared helpers directly, without UI steps: the LitJson option readers, the text check
 * used for names and chat, and the race and grade tables, which only hold values once Game.Start
 * has run.
 */
using Xunit;

namespace Game.Tests
{
    public class SharedTests
    {
        [Fact]
        public void JsonOptionsGiveNullOrZeroWhereTheKeyOrTheTextIsMissing()
        {
            // Text that is not JSON gives null rather than throwing.
            Assert.Null(JHJsonUtils.getJson("<html>502</html>"));
            LitJson.JsonData jd = JHJsonUtils.getJson("{\"n\":\"12\",\"f\":2.5,\"o\":{\"a\":1}}");
            // The string "12" is read as the int 12, so optionInt converts string values as well
            // as numbers.
            Assert.Equal(12, JHJsonUtils.optionInt(jd, "n"));
            Assert.Equal(2.5f, JHJsonUtils.optionFloat(jd, "f"));
            Assert.Equal(0, JHJsonUtils.optionInt(jd, "missing"));
            Assert.Null(JHJsonUtils.optionString(jd, "missing"));
            Assert.Null(JHJsonUtils.optionJson(jd, "missing"));
            Assert.Equal(1, JHJsonUtils.optionInt(JHJsonUtils.optionJson(jd, "o"), "a"));
        }

        [Fact]
        public void NamesAndChatTextsAreCheckedForEmptySeparatorsAndReservedWords()
        {
            // Null means the text passed; a refused text comes back as the message the player
            // sees.
            Assert.Null(JhUtils.checkZString("小谷主"));
            Assert.Equal("内容不能为空", JhUtils.checkZString("  "));
            Assert.Equal("不能包含特殊字符 |", JhUtils.checkZString("a|b"));
            Assert.Equal("不能包含敏感词：官方", JhUtils.checkZString("官方客服"));
        }

        [Fact]
        public void TheRaceAndGradeTablesAreFilledAtStart()
        {
            Game.Start();
            Assert.Equal("兽族", JhDataInfo.getZhongzu("shouzu"));
            Assert.Equal("najia", JhDataInfo.ShowZhongZuFount("娜迦"));
            // 8.9 is below every grade and gives "-"; 12 falls in B and 1000 in the top grade.
            Assert.Equal("-", JhDataInfo.getMonPingJiaTxt(8.9f));
            Assert.Equal("B", JhDataInfo.getMonPingJiaTxt(12f));
            Assert.Equal("SSR", JhDataInfo.getMonPingJiaTxt(1000f));
        }
    }
}
