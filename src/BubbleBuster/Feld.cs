/*
 * Runs a 10-by-14 grid of colored bubbles for a tap-to-clear game. A first tap on a bubble selects
 * its connected same-color group, and a second tap on that group removes it and adds n*(n-1)
 * points. After each removal the grid settles: bubbles fall, columns shift right into empty ones,
 * and in continuous mode an empty leftmost column is refilled. A second grid keeps the state
 * before the last removal, for a one-step undo from the header button. The owner calls LoadContent
 * and Initialize first, then ProcessEvents for each tap and Draw each frame, and Draw also runs
 * the game-over check.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using XnaUtilities;

namespace BubbleBuster
{
    class Feld
    {
        /// <summary>
        /// Number of colors drawn from when filling cells; rand.Next(ANZAHL_COLORS) picks an index
        /// into m_AllowedColors, so it has to stay at most that array's length, which is 5 here.
        /// </summary>
        private const int ANZAHL_COLORS = 5;


        // essential textures
        private Texture2D m_TextureBubble;
        /// <summary>
        /// Stretched to any rectangle for the group edge lines and the translucent header bar.
        /// </summary>
        public Texture2D m_TexturePixel;
        private Texture2D m_TextureButton;


        // fonts
        private SpriteFont ScoreFont;
        private SpriteFont AnzahlFont;
        private SpriteFont GameOverFont;


        // sound effects
        private SoundEffect SoundDelete;
        private SoundEffect SoundBigDelete;
        private SoundEffect SoundSelect;


        // colors
        private Color[] m_AllowedColors;

        /// <summary>
        /// Grid size in cells; every loop over either grid uses these, and each cell is drawn 46
        /// pixels square.
        /// </summary>
        private int m_Width;
        private int m_Height;

        /// <summary>
        /// Score before the last removal; Undo restores it together with m_FeldKopie, so only one
        /// step back is kept.
        /// </summary>
        private int m_nLastScore;
        private int m_nScore;

        /// <summary>
        /// Live grid, indexed [row, column], that is [y, x], while ProcessField hands its callback
        /// (x, y) in the opposite order.
        /// </summary>
        private Zelle[,] m_Feld;
        /// <summary>
        /// Snapshot of m_Feld taken just before each removal; it is restored by the Undo button and
        /// compared against m_Feld to dim the Undo label.
        /// </summary>
        private Zelle[,] m_FeldKopie;

        /// <summary>
        /// Row and column ([0] = y, [1] = x) of the cell where the selected group's point value is
        /// drawn; Update sets it to the top cell of the group's leftmost column.
        /// </summary>
        private int[] AnzahlFeld = new int[2];

        private Random rand;

        private bool m_bPlaySound;
        public bool m_bIsTrial;
        /// <summary>
        /// Vertical offset of the header bar, 80 in trial mode and 0 otherwise; touch and draw code
        /// derive the grid top from it as 80 + 60 = 140 or 40 + 60 = 100 pixels.
        /// </summary>
        private int StartHeight;

        /// <summary>
        /// When set, an empty leftmost column is refilled with random bubbles whenever the grid
        /// settles, so the board keeps gaining new columns.
        /// </summary>
        public bool m_bContinous;

        /// <summary>
        /// Written by IsGameOver on each Draw and reset to false by GenerateField.
        /// </summary>
        public bool m_bGameOver;

        /// <summary>
        /// Sets up a 10-column, 14-row board with zero scores and sound on; textures, fonts and
        /// sounds come later from LoadContent.
        /// </summary>
        public Feld()
        {
            m_Width = 10;
            m_Height = 14;

            m_nLastScore = 0;
            m_nScore = 0;

            // Initialize the Field and final field
            m_Feld = new Zelle[m_Height, m_Width];
            m_FeldKopie = new Zelle[m_Height, m_Width];
            rand = new Random();

            

            // The colors, allowed in the game. Of course, the gameplay 
            // changes with more/fewer colors
            m_AllowedColors = new Color[]
            {
                new Color(255, 255, 0),
                new Color(255, 0, 0),
                Color.Blue,
                new Color(0, 255, 0),
                new Color(180, 0, 255)
            };

            m_bPlaySound = true;
        }

        public void SetSound(bool bPlaySound)
        {
            m_bPlaySound = bPlaySound;
        }

        public void Initialize()
        {
            GenerateField();
            m_nScore = 0;
            m_nLastScore = 0;

            // Trial mode moves the header and the grid down by 80 pixels, so m_bIsTrial needs to
            // be set before Initialize.
            StartHeight = m_bIsTrial ? 80 : 0;

            m_bContinous = false;
        }

        /// <summary>
        /// Same reset as Initialize(), with the continuous refill mode chosen by the caller.
        /// </summary>
        public void Initialize(bool bContinous)
        {
            GenerateField();
            m_nScore = 0;
            m_nLastScore = 0;

            StartHeight = m_bIsTrial ? 80 : 0;

            m_bContinous = bContinous;
        }

        public void LoadContent(ContentManager Content)
        {
            m_TextureBubble = Content.Load<Texture2D>("BubbleTest");
            m_TexturePixel = Content.Load<Texture2D>("Pixel");
            m_TextureButton = Content.Load<Texture2D>("Button");

            ScoreFont = Content.Load<SpriteFont>("MenuFont");
            AnzahlFont = Content.Load<SpriteFont>("Infobar");
            GameOverFont = Content.Load<SpriteFont>("Title");

            SoundDelete = Content.Load<SoundEffect>("button-9");
            SoundBigDelete = Content.Load<SoundEffect>("button-8");
            SoundSelect = Content.Load<SoundEffect>("button-29");

            // MasterVolume is static, so this quarter volume applies to every SoundEffect in the
            // game, not only these three.
            SoundEffect.MasterVolume = 0.25f;
        }

        /// <summary>
        /// Generates a new Field
        /// </summary>
        public void GenerateField()
        {
            // set color to random color
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    // for every index
                    m_Feld[y, x] = new Zelle(false, m_AllowedColors[rand.Next(ANZAHL_COLORS)]);
                    // The snapshot starts with the same colors, so IsDifferent reports no change
                    // and the Undo label starts dimmed; undo on a fresh board restores that same
                    // board.
                    m_FeldKopie[y, x] = new Zelle(false, m_Feld[y, x].GetColor());
                }
            }

            m_bGameOver = false;
        }

        /// <summary>
        /// Calls action once per cell, row by row from the top, with the column as the first
        /// argument: action(x, y).
        /// </summary>
        public void ProcessField(Del action)
        {
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    action(x, y);
                }
            }
        }


        /// <summary>
        /// Flood-fills a scratch copy from each cell in turn and stops at the first group of two or
        /// more, leaving the live selection and edges untouched. With no such group, an all-empty
        /// board included, the game is over. Draw calls this, so up to 140 flood fills run per
        /// frame once the game has ended.
        /// </summary>
        private bool IsGameOver()
        {
            Zelle[,] feld = new Zelle[m_Height, m_Width];
            // Only emptiness and color are passed to the scratch cells, and SelectZelle clears the
            // selection on them before each fill.
            CopyField(m_Feld, feld);

            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    SelectZelle(new Vector2(x, y), feld);
                    if (GetAnzahlSelected(feld) >= 2)
                    {
                        m_bGameOver = false;
                        return false;
                    }
                }
            }

            m_bGameOver = true;

            return true;
        }

        /// <summary>
        /// The Vector2 parameter named Zelle hides the type name inside this method, so Zelle.X and
        /// Zelle.Y are the start column and row. The method marks the start cell, then sweeps the
        /// grid and selects unselected, non-empty, same-color neighbors of selected cells. It
        /// repeats until a sweep adds nothing, which leaves the start's four-way connected group
        /// selected.
        /// </summary>
        private void SelectZelle(Vector2 Zelle, Zelle[,] feld)
        {
            bool bNothingChanged = false;
            ProcessField((x, y) =>
            {
                feld[y, x].Select(false);
            });

            // An empty start cell selects nothing, so its count of 0 never counts as a possible
            // move.
            if (!feld[(int)Zelle.Y, (int)Zelle.X].IsEmpty())
                feld[(int)Zelle.Y, (int)(Zelle.X)].Select(true);

            // Neighbors below or to the right are expanded later in the same sweep, but those
            // above or to the left are only reached on the next sweep, hence the repetition.
            while (!bNothingChanged)
            {
                bNothingChanged = true;
                for (int y = 0; y < m_Height; y++)
                {
                    for (int x = 0; x < m_Width; x++)
                    {
                        if (!feld[y, x].IsEmpty() && feld[y, x].IsSelected())
                        {
                            // check bottom
                            if (y + 1 < m_Height && !feld[y + 1, x].IsEmpty() && feld[y + 1, x].GetColor() == feld[y, x].GetColor() && !feld[y + 1, x].IsSelected())
                            {
                                feld[y + 1, x].Select(true);
                                bNothingChanged = false;
                            }

                            // check top
                            if (y > 0 && !feld[y - 1, x].IsEmpty() && feld[y - 1, x].GetColor() == feld[y, x].GetColor() && !feld[y - 1, x].IsSelected())
                            {
                                feld[y - 1, x].Select(true);
                                bNothingChanged = false;
                            }

                            // check left
                            if (x > 0 && !feld[y, x - 1].IsEmpty() && feld[y, x - 1].GetColor() == feld[y, x].GetColor() && !feld[y, x - 1].IsSelected())
                            {
                                feld[y, x - 1].Select(true);
                                bNothingChanged = false;
                            }

                            // check right
                            if (x + 1 < m_Width && !feld[y, x + 1].IsEmpty() && feld[y, x + 1].GetColor() == feld[y, x].GetColor() && !feld[y, x + 1].IsSelected())
                            {
                                feld[y, x + 1].Select(true);
                                bNothingChanged = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the positions of the bubbles
        /// </summary>
        private void UpdatePositions()
        {
            // Gravity: a bubble with an empty cell below moves down one cell, and because the scan
            // runs top-down, a moved bubble is checked again at its new row in the same sweep.
            // Sweeps repeat until nothing moves. Moved bubbles are rebuilt from color only, and
            // freed cells become empty with a fully transparent color.
            bool bNothingChanged = false;
            while (!bNothingChanged)
            {
                bNothingChanged = true;
                for (int y = 0; y < m_Height; y++)
                {
                    for (int x = 0; x < m_Width; x++)
                    {
                        if (!m_Feld[y, x].IsEmpty() && y + 1 < m_Height && m_Feld[y + 1, x].IsEmpty())
                        {
                            m_Feld[y + 1, x] = new Zelle(false, m_Feld[y, x].GetColor());
                            m_Feld[y, x] = new Zelle(true, Color.White * 0);
                            bNothingChanged = false;
                        }
                    }
                }
            }

            // Column shift: filled columns move right into empty ones until no filled bottom cell
            // has an empty one to its right. After gravity a column is empty exactly when its
            // bottom cell is, so only the bottom row is checked. Example: bottom cells filled,
            // empty, filled in columns 0 to 2 lead to one shift of column 0 into column 1, which
            // leaves column 0 empty.
            bNothingChanged = false;
            while (!bNothingChanged)
            {
                bNothingChanged = true;
                for (int x = 0; x < m_Width; x++)
                {
                    // The flag ends up false only if some filled bottom cell has an empty right
                    // neighbor; the break keeps that result from being overwritten.
                    if (!m_Feld[m_Height - 1, x].IsEmpty() && x + 1 < m_Width && m_Feld[m_Height - 1, x + 1].IsEmpty())
                    {
                        bNothingChanged = false;
                        break;
                    }
                    else
                        bNothingChanged = true;
                }

                if (!bNothingChanged)
                {
                    for (int x = 0; x < m_Width; x++)
                    {
                        // Scanning left to right, each empty column takes the filled cells of the
                        // column on its left, which empties that column, so a column can travel
                        // several steps in one sweep.
                        if (m_Feld[m_Height - 1, x].IsEmpty() && x != 0)
                        {
                            for (int y = 0; y < m_Height; y++)
                            {
                                if (!m_Feld[y, x - 1].IsEmpty())
                                {
                                    m_Feld[y, x] = new Zelle(false, m_Feld[y, x - 1].GetColor());
                                    m_Feld[y, x - 1] = new Zelle(true, Color.White * 0);
                                }
                            }
                        }
                    }
                }

                // if continous, and there is an empty column on the left side, create a new column on the left
                if (m_bContinous && m_Feld[m_Height - 1, 0].IsEmpty())
                {
                    // Clearing the flag sends the loop round again, so with several empty columns
                    // on the left the new column is shifted right and the leftmost column refilled
                    // until every column is full.
                    for (int i = 0; i < m_Height; i++)
                        m_Feld[i, 0] = new Zelle(false, m_AllowedColors[rand.Next(ANZAHL_COLORS)]);

                    bNothingChanged = false;
                }
            }
        }
        
        /// <summary>
        /// Settles the grid, then grows any selection into its full same-color group and flags the
        /// group's outer edges for Draw; a selection of fewer than two cells is cleared. It runs
        /// after each removal, when nothing is selected, and after a tap selects a start cell.
        /// </summary>
        public void Update()
        {
            // Überprüfe auf Veränderung der Zellen
            UpdatePositions();

            bool bNothingChanged = false;
            while (!bNothingChanged)
            {
                bNothingChanged = true;
                for (int y = 0; y < m_Height; y++)
                {
                    for (int x = 0; x < m_Width; x++)
                    {
                        if (!m_Feld[y, x].IsEmpty() && m_Feld[y, x].IsSelected())
                        {
                            // An edge flag is set wherever the neighbor is outside the grid, empty
                            // or of another color; a same-color neighbor is selected instead.
                            if (y + 1 < m_Height)
                            {
                                // der untere Knoten ist nicht leer und hat dieselbe farbe
                                if (!m_Feld[y + 1, x].IsEmpty() && m_Feld[y + 1, x].GetColor() == m_Feld[y, x].GetColor())
                                {
                                    // selektiert
                                    if (!m_Feld[y + 1, x].IsSelected())
                                    {
                                        m_Feld[y + 1, x].Select(true);
                                        bNothingChanged = false;
                                    }
                                }
                                else
                                    m_Feld[y, x].m_bZeigeRandUnten = true;
                            }
                            else m_Feld[y, x].m_bZeigeRandUnten = true;

                            if (y > 0)
                            {
                                // der obige Knoten ist nicht leer und hat dieselbe farbe
                                if (!m_Feld[y - 1, x].IsEmpty() && m_Feld[y - 1, x].GetColor() == m_Feld[y, x].GetColor())
                                {
                                    // selektiert
                                    if (!m_Feld[y - 1, x].IsSelected())
                                    {
                                        m_Feld[y - 1, x].Select(true);
                                        bNothingChanged = false;
                                    }
                                }
                                else
                                    m_Feld[y, x].m_bZeigeRandOben = true;
                            }
                            else m_Feld[y, x].m_bZeigeRandOben = true;

                            if (x > 0)
                            {
                                // der linke Knoten ist nicht leer und hat dieselbe farbe
                                if (!m_Feld[y, x - 1].IsEmpty() && m_Feld[y, x - 1].GetColor() == m_Feld[y, x].GetColor())
                                {
                                    // selektiert
                                    if (!m_Feld[y, x - 1].IsSelected())
                                    {
                                        m_Feld[y, x - 1].Select(true);
                                        bNothingChanged = false;
                                    }
                                }
                                else
                                    m_Feld[y, x].m_bZeigeRandLinks = true;
                            }
                            else m_Feld[y, x].m_bZeigeRandLinks = true;

                            if (x + 1 < m_Width)
                            {
                                // der rechte Knoten ist nicht leer und hat dieselbe farbe
                                if (!m_Feld[y, x + 1].IsEmpty() && m_Feld[y, x + 1].GetColor() == m_Feld[y, x].GetColor())
                                {
                                    // selektiert
                                    if (!m_Feld[y, x + 1].IsSelected())
                                    {
                                        m_Feld[y, x + 1].Select(true);
                                        bNothingChanged = false;
                                    }
                                }
                                else
                                    m_Feld[y, x].m_bZeigeRandRechts = true;
                            }
                            else m_Feld[y, x].m_bZeigeRandRechts = true;
                        }
                    }
                }

                // Checked after every sweep, so a lone selected cell (a tapped bubble with no
                // same-color neighbor, or a tapped empty cell) is unselected and gets no edge
                // lines or label.
                if (GetAnzahlSelected() < 2)
                {
                    for (int y = 0; y < m_Height; y++)
                        for (int x = 0; x < m_Width; x++)
                        {
                            if (m_Feld[y, x].IsSelected())
                            {
                                m_Feld[y, x].Select(false);
                                m_Feld[y, x].ZeigeRaender(false);
                            }
                        }
                }
            }

            // Columns are the outer loop and rows the inner, so the first hit is the top selected
            // cell of the leftmost selected column; setting x to m_Width before the break also
            // ends the outer loop.
            if (GetAnzahlSelected() >= 2)
                for (int x = 0; x < m_Width; x++)
                {
                    for (int y = 0; y < m_Height; y++)
                        if (m_Feld[y, x].IsSelected())
                        {
                            AnzahlFeld = new int[2];
                            AnzahlFeld[0] = y;
                            AnzahlFeld[1] = x;

                            x = m_Width;
                            break;
                        }
                }
        }

        /// <summary>
        /// Builds new cells in FeldKopie from the emptiness and color of each cell in OriginalFeld,
        /// without passing on selection or edge flags; used both to take the undo snapshot and to
        /// restore it.
        /// </summary>
        private void CopyField(Zelle[,] OriginalFeld, Zelle[,] FeldKopie)
        {
            ProcessField((x, y) =>
            {
                FeldKopie[y, x] = new Zelle(OriginalFeld[y, x].IsEmpty(), OriginalFeld[y, x].GetColor());
            });
        }

        /// <summary>
        /// Returns true at the first cell whose emptiness or color differs; Draw uses it to show
        /// Undo at full brightness only when the board differs from the snapshot.
        /// </summary>
        private bool IsDifferent(Zelle[,] Feld, Zelle[,] Feld2)
        {
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    if (Feld[y, x].IsEmpty() != Feld2[y, x].IsEmpty() || Feld[y, x].GetColor() != Feld2[y, x].GetColor())
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles one tap in screen pixels; Vector2.Zero means no tap this frame. The Undo button
        /// is checked first, then any tap outside the grid clears the selection. A tap on a cell
        /// then removes its selected group, replaces the current selection, or starts a new one.
        /// </summary>
        public void ProcessEvents(ref Vector2 Touch)
        {
            if (Touch == Vector2.Zero)
                return;

            // The Undo area is the 110-pixel-wide button drawn at x 360 in the header bar. Undo
            // does not return, so the tap continues through the grid checks below, where it lies
            // above the grid and only triggers UnselectAll.
            if (Touch.Y > StartHeight && Touch.Y < StartHeight + 50)
                if (Touch.X > 360 && Touch.X < 470)
                {
                    m_nScore = m_nLastScore;
                    CopyField(m_FeldKopie, m_Feld);
                }

            bool bAnyZellSelected = false;

            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    if (m_Feld[y, x].IsSelected())
                    {
                        bAnyZellSelected = true;
                        break;
                    }
                }
            }

            // Grid bounds with 46-pixel cells are x from 10 to 470 and y from 100 to 744 (140 to
            // 784 in trial mode); taps outside them deselect everything.
            if ((Touch.X > 10 + (m_Width - 1) * 46 + 46 || Touch.X < 10) ||
                (Touch.Y < (StartHeight == 0 ? 40 : 80) + 60 || Touch.Y >(StartHeight == 0 ? 40 : 80) + 60 + (m_Height - 1) * 46 + 46))
                UnselectAll();

            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    // Bounds are inclusive, so a tap exactly on a shared cell edge goes to the
                    // first matching cell in row-major order. Example with StartHeight 0: a tap at
                    // (60, 150) hits column 1 (56 ≤ 60 ≤ 102) and row 1 (146 ≤ 150 ≤ 192).
                    if (Touch.X >= 10 + x * 46)
                        if (Touch.Y >= (StartHeight == 0 ? 40 : 80) + 60 + y * 46)
                            if (Touch.X <= 10 + x * 46 + 46)
                                if (Touch.Y <= (StartHeight == 0 ? 40 : 80) + 60 + y * 46 + 46)
                                {
                                    if (m_Feld[y, x].IsSelected())
                                    {
                                        // Points are n*(n-1) for n removed bubbles, so 5 bubbles
                                        // give 20. The snapshot is taken before removal, so Undo
                                        // brings the group back along with the old score.
                                        m_nLastScore = m_nScore;
                                        m_nScore += GetAnzahlSelected() * (GetAnzahlSelected() - 1);

                                        CopyField(m_Feld, m_FeldKopie);

                                        ProcessField((xF, yF) =>
                                        {
                                            if (m_Feld[yF, xF].IsSelected())
                                                m_Feld[yF, xF] = new Zelle(true, Color.White * 0);
                                            m_Feld[yF, xF].ZeigeRaender(false);
                                        });
                                        
                                        
                                        
                                        if (m_bPlaySound)
                                        {
                                            // A gain above 250 needs at least 17 bubbles (16*15 =
                                            // 240, 17*16 = 272) and plays the bigger sound.
                                            if (m_nScore - m_nLastScore > 250)
                                                SoundBigDelete.Play();
                                            else SoundDelete.Play();
                                        }
                                        // Lets the grid settle; nothing is selected any more, so
                                        // no group is grown.
                                        Update();
                                        return;
                                    }
                                    else
                                    {
                                        // A tap outside the current group drops it and re-runs
                                        // this method with the same tap, which then finds nothing
                                        // selected and starts a new selection at that cell.
                                        if (bAnyZellSelected)
                                        {
                                            UnselectAll();
                                            ProcessEvents(ref Touch);
                                            return;
                                        }
                                        else
                                        {
                                            // Update grows the group from this cell, or clears it
                                            // again if it has fewer than two bubbles, so the
                                            // select sound plays only for a real group.
                                            m_Feld[y, x].Select(true);
                                            Update();

                                            if (m_bPlaySound && GetAnzahlSelected() >= 2)
                                                SoundSelect.Play();
                                            return;
                                        }
                                    }
                                }
                }
            }
        }

        /// <summary>
        /// Deselects every cell on the live board and clears its edge display, as removal does in
        /// ProcessEvents; the scratch board of IsGameOver is not touched.
        /// </summary>
        private void UnselectAll()
        {
            ProcessField((x, y) =>
            {
                if (m_Feld[y, x].IsSelected())
                    m_Feld[y, x].Select(false);
                m_Feld[y, x].ZeigeRaender(false);
            });
        }

        /// <summary>
        /// Counts selected cells on the live board, empty or not; the overload below does the same
        /// for a given board, such as the scratch copy in IsGameOver.
        /// </summary>
        private int GetAnzahlSelected()
        {
            int nAnzahl = 0;
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    if (m_Feld[y, x].IsSelected())
                        nAnzahl++;
                }
            }
            return nAnzahl;
        }

        private int GetAnzahlSelected(Zelle[,] feld)
        {
            int nAnzahl = 0;
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    if (feld[y, x].IsSelected())
                        nAnzahl++;
                }
            }
            return nAnzahl;
        }

        public void SetScore(int nScore)
        {
            m_nScore = nScore;
        }

        public int GetScore()
        {
            return m_nScore;
        }

        /// <summary>
        /// Draws each cell's edge lines and bubble, the selected group's point label, the header
        /// bar with score and Undo button, and the game-over text. spriteBatch has to be between
        /// Begin and End, because this method calls neither.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < m_Height; i++)
            {
                for (int j = 0; j < m_Width; j++)
                {
                    Color c = Color.White;

                    // Vertical edge lines are 2 pixels wide and reach 2 pixels further on any side
                    // without a horizontal edge, so they overlap the line of the neighboring group
                    // cell. Example: cell (0, 0) with StartHeight 0 and neither top nor bottom
                    // flag gets a left line at x 10, y 98, height 50.
                    if (m_Feld[i, j].m_bZeigeRandLinks)
                        spriteBatch.Draw(m_TexturePixel, new Rectangle(10 + j * 46, (StartHeight == 0 ? 40 : 80) + 60 + i * 46 - (m_Feld[i, j].m_bZeigeRandOben ? 0 : 2), 2, 46 + (m_Feld[i, j].m_bZeigeRandOben ? 0 : 2) + (m_Feld[i, j].m_bZeigeRandUnten ? 0 : 2)), c);
                    if (m_Feld[i, j].m_bZeigeRandRechts)
                        spriteBatch.Draw(m_TexturePixel, new Rectangle(10 + j * 46 + 46 - 2, (StartHeight == 0 ? 40 : 80) + 60 + i * 46 - (m_Feld[i, j].m_bZeigeRandOben ? 0 : 2), 2, 46 + (m_Feld[i, j].m_bZeigeRandOben ? 0 : 2) + (m_Feld[i, j].m_bZeigeRandUnten ? 0 : 2)), c);
                    if (m_Feld[i, j].m_bZeigeRandOben)
                        spriteBatch.Draw(m_TexturePixel, new Rectangle(10 + j * 46, (StartHeight == 0 ? 40 : 80) + 60 + i * 46, 46, 2), c);
                    if (m_Feld[i, j].m_bZeigeRandUnten)
                        spriteBatch.Draw(m_TexturePixel, new Rectangle(10 + j * 46, (StartHeight == 0 ? 40 : 80) + 60 + i * 46 + 46 - 2, 46, 2), c);

                    // Empty cells hold a fully transparent color, so their bubble draws as
                    // nothing.
                    spriteBatch.Draw(m_TextureBubble, new Rectangle(10 + j * 46, (StartHeight == 0 ? 40 : 80) + 60 + i * 46, 46, 46), m_Feld[i, j].GetColor());
                }
            }

            // draw anzahl bubbles
            if (GetAnzahlSelected() >= 2)
            {
                // The label shows the points the group would give, n*(n-1). It is scaled so its
                // longer side is 30 pixels and centered in the 46-pixel anchor cell by offsetting
                // 23 minus half the scaled size.
                int n = GetAnzahlSelected() * (GetAnzahlSelected() - 1);

                float fScale = GetScale(AnzahlFont, n.ToString(), 30, 30);
                float w = GetStringWidth(AnzahlFont, n.ToString()) * fScale;
                float h = GetStringHeight(AnzahlFont, n.ToString()) * fScale;

                Vector2 Position = new Vector2(10 + AnzahlFeld[1] * 46, (StartHeight == 0 ? 40 : 80) + 60 + AnzahlFeld[0] * 46)
                    + new Vector2(23 - w / 2, 23 - h / 2);

                // White text goes on the blue and purple bubbles (colors 2 and 4), and black text
                // on the other three.
                bool bB = m_Feld[AnzahlFeld[0], AnzahlFeld[1]].GetColor() == m_AllowedColors[2]
                    || m_Feld[AnzahlFeld[0], AnzahlFeld[1]].GetColor() == m_AllowedColors[4];

                Color cr = bB ? Color.White : Color.Black;

                // draw string
                spriteBatch.DrawString(AnzahlFont, n.ToString(), Position, cr, 0, Vector2.Zero, fScale, SpriteEffects.None, 1);
            }


            // The header bar is 480 wide and StartHeight + 50 tall, darkened at 40% and closed by
            // a solid 3-pixel line along its bottom.
            spriteBatch.Draw(m_TexturePixel, new Rectangle(0, 0, 480, StartHeight + 50), Color.Black * 0.4f);
            spriteBatch.Draw(m_TexturePixel, new Rectangle(0, StartHeight + 50 - 3, 480, 3), Color.Black);

            spriteBatch.DrawString(AnzahlFont, "Score: " + m_nScore.ToString(), new Vector2(15, StartHeight + 50 / 2 - AnzahlFont.MeasureString("Score").Y / 2), Color.White);
            spriteBatch.Draw(m_TextureButton, new Rectangle(360, StartHeight + 0, 110, 45), null, Color.White);
            // The Undo label is centered on the button at x 415 (360 + 110/2) and drawn at half
            // alpha while the board equals the snapshot.
            spriteBatch.DrawString(AnzahlFont, "Undo", new Vector2(415 - AnzahlFont.MeasureString("Undo").X / 2, StartHeight + 50 / 2 - AnzahlFont.MeasureString("Undo").Y / 2),
                Color.White * (IsDifferent(m_Feld, m_FeldKopie) ? 1 : 0.5f));

            // finally draw game over
            if (IsGameOver())
            {
                // The game-over check runs every frame, and the text is centered at x 240, half
                // the 480-pixel width.
                spriteBatch.DrawString(GameOverFont, "Game Over", new Vector2(240 - GameOverFont.MeasureString("Game Over").X / 2, StartHeight + 65), Color.White);
            }
        }

        private float GetStringWidth(SpriteFont font, string text)
        {
            return font.MeasureString(text).X;
        }

        private float GetStringHeight(SpriteFont font, string text)
        {
            return font.MeasureString(text).Y;
        }

        /// <summary>
        /// Picks the factor that fits the text's larger dimension to w or h. Example: text measured
        /// 60 by 40 with w = h = 30 gives 0.5, so it is drawn 30 by 20.
        /// </summary>
        private float GetScale(SpriteFont font, string text, float w, float h)
        {
            float fScale = 1f;

            float WF = font.MeasureString(text).X;
            float HF = font.MeasureString(text).Y;

            if (WF > HF)
                fScale = w / WF;
            else fScale = h / HF;

            return fScale;
        }
    }
}
