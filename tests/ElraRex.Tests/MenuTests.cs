using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace ElraRex.Tests
{
    /// <summary>
    /// The bar's menu button, clicked on the display as a person would (xdotool, xwininfo).
    /// </summary>
    public class MenuTests
    {
        static void Click(int x, int y)
        {
            Bar.X("xdotool", "mousemove " + x + " " + y);
            Thread.Sleep(300);
            Bar.X("xdotool", "click 1");
            Thread.Sleep(700);
        }

        // Clicks the menu button until the menu's window is on the screen (under Mono the first
        // click on a window that has not had one only brings it forward), and gives its place.
        static Match OpenMenu(int buttonY)
        {
            for (int i = 0; i < 3; i++)
            {
                Click(118, buttonY);
                Match menu = Regex.Match(Bar.X("xwininfo", "-root -children"), @"\(has no name\): \(\)  (\d+)x(\d+)\+102\+(\d+)");
                if (menu.Success)
                {
                    return menu;
                }
            }

            Assert.Fail("the menu did not open");
            return null;
        }

        static int BarTop()
        {
            return int.Parse(Regex.Match(Bar.X("xdotool", "search --name ^ElraRex$ getwindowgeometry"), @"Position: \d+,(\d+)").Groups[1].Value);
        }

        [Fact]
        public void TheButtonOpensTheMenuTopDocksTheBarAtTheTopAndCloseEndsIt()
        {
            using (var bar = new Bar())
            {
                int top = BarTop();
                Assert.True(top > 0);
                Match menu = OpenMenu(top + 16);
                int menuTop = int.Parse(menu.Groups[3].Value);
                Assert.Equal(top, menuTop + int.Parse(menu.Groups[2].Value));

                Click(132, menuTop + 12);
                Assert.Equal(0, BarTop());
                menu = OpenMenu(16);
                Assert.Equal("33", menu.Groups[3].Value);

                Click(132, 33 + int.Parse(menu.Groups[2].Value) - 12);
                bar.Expect("ZOUT", "|105");
                bar.WaitForExit();
            }
        }
    }
}
