/*
 * Checks the field's rules on a bare Feld, without Game1. NewFeld starts one with sound off, and
 * Arrange writes chosen bubbles into its private cell arrays by reflection. Tap turns a cell into
 * the screen point that ProcessEvents takes, and Show reads the cells back as letters. In each
 * test the first tap on a group selects it and a second tap bursts it.
 */
using System.Linq;
using BubbleBuster;
using Microsoft.Xna.Framework;
using Xunit;

namespace Bubbles.Tests
{
    // The rules of the field that the game screen rests on.
    public class FeldTests
    {
        /// <summary>
        /// Letter i stands for the i-th entry of the field's m_AllowedColors, so Arrange and Show
        /// convert the same way in both directions.
        /// </summary>
        const string Colors = "YRBGP";

        // Lays the given rows at the bottom right of the field ("YRBGP", '.' empty); above them the field is empty,
        // or filled with two colours that make no group.
        internal static void Arrange(Feld feld, bool bFilled, params string[] rows)
        {
            Color[] colors = GameDriver.Get<Color[]>(feld, "m_AllowedColors");
            Zelle[,] zellen = new Zelle[14, 10], kopie = new Zelle[14, 10];
            for (int y = 0; y < 14; y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    // Rows are laid at the bottom: with three rows, row 0 lands on y 11 and row 2
                    // on y 13, and a negative value means a cell above them.
                    int row = y - (14 - rows.Length);
                    // PadLeft right-aligns a short row, so "RGB" fills columns 7 to 9. The G/P
                    // checkerboard above it alternates with x + y, so no two neighbours there
                    // share a colour.
                    char c = row >= 0 ? rows[row].PadLeft(10, '.')[x] : (bFilled ? "GP"[(x + y) % 2] : '.');
                    zellen[y, x] = new Zelle(c == '.', c == '.' ? Color.White * 0 : colors[Colors.IndexOf(c)]);
                    // The copy gets its own Zelle objects with the same state, so later changes to
                    // m_Feld leave m_FeldKopie as it was.
                    kopie[y, x] = new Zelle(c == '.', zellen[y, x].GetColor());
                }
            }
            GameDriver.Set(feld, "m_Feld", zellen);
            GameDriver.Set(feld, "m_FeldKopie", kopie);
        }

        // The bottom right of the field as Arrange takes it, a selected bubble in lower case.
        internal static string[] Show(Feld feld, int nRows, int nColumns)
        {
            Color[] colors = GameDriver.Get<Color[]>(feld, "m_AllowedColors");
            Zelle[,] zellen = GameDriver.Get<Zelle[,]>(feld, "m_Feld");
            // Takes the last nRows rows and the last nColumns columns: Show(feld, 3, 5) reads y 11
            // to 13 and x 5 to 9, each row as one string.
            return Enumerable.Range(14 - nRows, nRows).Select(y => new string(Enumerable.Range(10 - nColumns, nColumns).Select(x =>
            {
                if (zellen[y, x].IsEmpty()) return '.';
                char c = Colors[System.Array.IndexOf(colors, zellen[y, x].GetColor())];
                return zellen[y, x].IsSelected() ? char.ToLower(c) : c;
            }).ToArray())).ToArray();
        }

        static Feld NewFeld(bool bContinous, params string[] rows)
        {
            Feld feld = new Feld();
            feld.Initialize(bContinous);
            feld.SetSound(false);
            Arrange(feld, false, rows);
            return feld;
        }

        // A tap on bubble (x, y) of a field without the trial's ad strip.
        static void Tap(Feld feld, int x, int y)
        {
            // Cells are 46 pixels apart, so cell (5, 11) becomes the point (263, 629).
            Vector2 touch = new Vector2(33 + x * 46, 123 + y * 46);
            feld.ProcessEvents(ref touch);
        }

        static bool IsGameOver(Feld feld)
        {
            return (bool)typeof(Feld).GetMethod("IsGameOver", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(feld, null);
        }

        [Fact]
        public void GroupFollowsSameColouredNeighboursButNotDiagonalsOrGaps()
        {
            Feld feld = NewFeld(false,
                "RRR.R",
                "RGRRY",
                "RRRYR");
            // (5, 11) is the top-left R. The R at (9, 11) stays apart across the gap, and the R at
            // (9, 13) touches the group only diagonally.
            Tap(feld, 5, 11);
            Assert.Equal(new[] { "rrr.R", "rGrrY", "rrrYR" }, Show(feld, 3, 5));
        }

        [Fact]
        public void BurstScoresLetsBubblesFallAndClosesColumnsUpToTheRight()
        {
            Feld feld = NewFeld(false,
                "BYG",
                "RYY",
                "BRR");
            Tap(feld, 8, 11);
            // Bursting the three Ys scores 6, and column 9's G falls into the gap below it.
            Tap(feld, 8, 11);
            Assert.Equal(6, feld.GetScore());
            Assert.Equal(new[] { "B..", "R.G", "BRR" }, Show(feld, 3, 3));

            // The bottom R pair adds 2. Column 8 is left empty, so column 7 moves right into it.
            Tap(feld, 9, 13);
            Tap(feld, 9, 13);
            Assert.Equal(8, feld.GetScore());
            Assert.Equal(new[] { ".B.", ".R.", ".BG" }, Show(feld, 3, 3));
        }

        [Fact]
        public void ContinuesBringsAFullColumnInOnTheLeftForEachEmptiedOne()
        {
            Feld feld = NewFeld(true, "YYRGBPYRGB");
            // Bursting the two Ys empties columns 0 and 1. In continuous mode both are refilled
            // with full columns, while the rest of row 13 keeps its place.
            Tap(feld, 0, 13);
            Tap(feld, 0, 13);
            string[] rows = Show(feld, 14, 10);
            Assert.All(rows, row => Assert.DoesNotContain('.', row.Substring(0, 2)));
            Assert.Equal("RGBPYRGB", rows[13].Substring(2));
            Assert.Equal("........", rows[12].Substring(2));
        }

        [Fact]
        public void UndoGivesBackOnlyTheLastBurst()
        {
            Feld feld = NewFeld(false,
                "GYB",
                "RRB");
            // Two pairs burst for 2 points each: first the Rs, then the Bs of column 9. Emptying
            // column 9 shifts the other columns right.
            Tap(feld, 8, 13);
            Tap(feld, 8, 13);
            Tap(feld, 9, 13);
            Tap(feld, 9, 13);
            Assert.Equal(new[] { "...", ".GY" }, Show(feld, 2, 3));
            Assert.Equal(4, feld.GetScore());

            Vector2 undo = new Vector2(415, 25);
            feld.ProcessEvents(ref undo);
            Assert.Equal(new[] { "..B", "GYB" }, Show(feld, 2, 3));
            Assert.Equal(2, feld.GetScore());
            // A second undo changes nothing, because only the last burst is kept.
            feld.ProcessEvents(ref undo);
            Assert.Equal(new[] { "..B", "GYB" }, Show(feld, 2, 3));
            Assert.Equal(2, feld.GetScore());
        }

        [Fact]
        public void GameIsOverWhenNoGroupOfTwoIsLeft()
        {
            // The B pair in the corner is still a group. In the second field no two touching
            // bubbles share a colour.
            Assert.False(IsGameOver(NewFeld(false, "RGB", "YBB")));
            Feld feld = NewFeld(false, "RGB", "YRG");
            Assert.True(IsGameOver(feld));
            Assert.True(feld.m_bGameOver);
        }
    }
}
