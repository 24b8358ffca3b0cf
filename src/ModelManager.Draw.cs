/*
 * Each frame is rendered in three passes. The background goes in a sprite batch of its own, then
 * the table, ball and target models are drawn through Game1's viewcam, and then a second sprite
 * batch draws the HUD, popups and menu screens according to gamestate and gametype. Every outlined
 * label goes through drawOutlineText, which only queues sprites, so it must run between the second
 * batch's Begin and End. Draw also changes state as it renders: the popup timeout counts down, the
 * "thinking..." flash counter counts up and framesind is rebuilt. These therefore advance once per
 * drawn frame, not once per update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace _galreLin
{
    public partial class ModelManager : DrawableGameComponent
    {
        /// <summary>
        /// Draws the text nine times into the open batch: four outline stamps offset by
        /// outlinethickness along the axes, four on the diagonals offset by outlinethickness / 2,
        /// and the fill last so it covers them. The division is integer, so a thickness of 2 puts
        /// the diagonals at ±1, and a thickness of 1 puts them at 0. At thickness 1 the diagonal
        /// stamps land under the fill and only the four axis stamps show. The fill ends up on top
        /// only because the batch keeps call order.
        /// </summary>
        public void drawOutlineText(string text, Vector2 pos, SpriteFont font, Color outline, Color fill, int outlinethickness)
        {

            ((Game1)Game).spriteBatch.DrawString(font, text, new Vector2(pos.X - outlinethickness, pos.Y), outline);
            ((Game1)Game).spriteBatch.DrawString(font, text, new Vector2(pos.X + outlinethickness, pos.Y), outline);
            ((Game1)Game).spriteBatch.DrawString(font, text, new Vector2(pos.X, pos.Y - outlinethickness), outline);
            ((Game1)Game).spriteBatch.DrawString(font, text, new Vector2(pos.X, pos.Y + outlinethickness), outline);
            ((Game1)Game).spriteBatch.DrawString(font, text, new Vector2(pos.X - (outlinethickness / 2), pos.Y - (outlinethickness / 2)), outline);
            ((Game1)Game).spriteBatch.DrawString(font, text, new Vector2(pos.X + (outlinethickness / 2), pos.Y - (outlinethickness / 2)), outline);
            ((Game1)Game).spriteBatch.DrawString(font, text, new Vector2(pos.X + (outlinethickness / 2), pos.Y + (outlinethickness / 2)), outline);
            ((Game1)Game).spriteBatch.DrawString(font, text, new Vector2(pos.X - (outlinethickness / 2), pos.Y + (outlinethickness / 2)), outline);

            ((Game1)Game).spriteBatch.DrawString(font, text, new Vector2(pos.X, pos.Y), fill);
        }
        /// <summary>
        /// The 2D background goes in its own sprite batch, ended before the 3D models are drawn, so
        /// the models render over it. A batch does not restore the device render states on End, so
        /// the 3D drawing turns the depth buffer back on itself.
        /// Deferred keeps the order of the draw calls, so each outline text's fill lands over its
        /// outline stamps; every sprite here has the same depth, which a sort would shuffle.
        /// </summary>
        public override void Draw(GameTime gametime)
        {
            ((Game1)Game).spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            ((Game1)Game).spriteBatch.Draw(background, new Vector2(0, 0), Color.White);
            ((Game1)Game).spriteBatch.End();
            // Lists are drawn in the order table, balls, target. All three use viewcam, the eased
            // display camera, not the aim camera, so the picture follows ModelManager's camera
            // blend.
            foreach (BasicModel bm in this.table)
            {
                // The 3D models are drawn after the background batch has ended, so they are not
                // queued behind any sprite.
                bm.Draw(((Game1)Game).viewcam);
            }
            foreach (BasicModel bm in this.balls)
            {
                bm.Draw(((Game1)Game).viewcam);
            }
            foreach (BasicModel bm in this.target)
            {
                bm.Draw(((Game1)Game).viewcam);
            }
            // The base component draw runs between the 3D pass and the HUD batch, so anything it
            // draws lands under the HUD sprites.
            base.Draw(gametime);
            ((Game1)Game).spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            {
                {
                    // Both are declared outside the branch. powerSteps is only assigned inside the
                    // in-game HUD branch.
                    int powerSteps;
                    // n serves as the step index of the power bar loop and also sets that step's
                    // red channel.
                    int n;
                    // The power meter, status panels, names and scores are drawn only while
                    // gamestate is below 90. Menu and overlay screens further down are chosen by
                    // comparing gamestate to named constants.
                    if (gamestate < 90)
                    {
                        // draw power bg
                        powerSteps = (int)(power * 50);
                        ((Game1)Game).spriteBatch.Draw(powerbg, new Vector2(1009, 235), new Color(255, 255, 255, 50));
                        // The bar is stacked from 50 one-pixel steps upward from y = 550, so power
                        // is expected in 0..1. At power 0.5, powerSteps is 25 and the top step is
                        // at y = 526. The red channel equals the step index, so the colour moves
                        // slightly from green toward yellow as it rises.
                        for (n = 0; n < powerSteps; n++)
                        {
                            ((Game1)Game).spriteBatch.Draw(((Game1)Game).powerbar, new Vector2(1025, 550 - n), new Color(n, 255, 0));
                        }
                        // draw status backgrounds
                        ((Game1)Game).spriteBatch.Draw(statusbg, new Vector2(185, 110), new Color(255, 255, 255, 50));
                        ((Game1)Game).spriteBatch.Draw(statusbg, new Vector2(883, 110), new Color(255, 255, 255, 50));
                        // draw player names and scores

                        // player 1 shooting
                        if (this.currentPlayer == 1)
                        {
                            // The player whose turn it is gets a white name and score and the
                            // other gets gray, so swapping currentPlayer swaps the highlight. Any
                            // currentPlayer value other than 1 takes the player 2 branch.
                            drawOutlineText(this.p1name, new Vector2(200, 113), this.playernames, Color.Black, Color.White, 2);
                            drawOutlineText(this.p2name, new Vector2(898, 113), this.playernames, Color.Black, Color.Gray, 2);

                            // Scores use bigscorefont with a 2 px outline and sit under each name
                            // panel, at x 330 for player 1 and 1028 for player 2.
                            drawOutlineText(this.p1score.ToString(), new Vector2(330, 140), this.bigscorefont, Color.Black, Color.White, 2);
                            drawOutlineText(this.p2score.ToString(), new Vector2(1028, 140), this.bigscorefont, Color.Black, Color.Gray, 2);
                            ((Game1)Game).spriteBatch.Draw(this.minicue, new Vector2(290, 155), Color.White);
                            // While player 1 shoots, a second minicue is drawn 30 px below the
                            // first when p2foul is set. The mirror branch checks p1foul on the
                            // right-hand panel.
                            if (this.p2foul)
                            {
                                ((Game1)Game).spriteBatch.Draw(this.minicue, new Vector2(290, 185), Color.White);
                            }
                        }
                        else
                        {
                            // player 2 (or CPU) shooting
                            drawOutlineText(this.p1name, new Vector2(200, 113), this.playernames, Color.Black, Color.Gray, 2);
                            // The mirrored branch is the same layout with the highlight moved to
                            // player 2's panel at x 898.
                            drawOutlineText(this.p2name, new Vector2(898, 113), this.playernames, Color.Black, Color.White, 2);

                            drawOutlineText(this.p1score.ToString(), new Vector2(330, 140), this.bigscorefont, Color.Black, Color.Gray, 2);
                            drawOutlineText(this.p2score.ToString(), new Vector2(1028, 140), this.bigscorefont, Color.Black, Color.White, 2);

                            ((Game1)Game).spriteBatch.Draw(this.minicue, new Vector2(990, 155), Color.White);
                            // Here the extra marker depends on p1foul, the flag of the player who
                            // is not shooting.
                            if (this.p1foul)
                            {
                                ((Game1)Game).spriteBatch.Draw(this.minicue, new Vector2(990, 185), Color.White);
                            }
                        }
                    }
                    // if in game, show the number of frames

                    if (this.gamestate < 90 && this.gametype != AGAINSTTHECLOCK && !this.hideframes)
                    {
                        // p1score + p2score + 1 is the number of the game now being played. With
                        // scores 2 and 1 and frames 5 this gives 4 <= 5, and the label reads
                        // "4/5". Once the sum passes frames, nothing is drawn.
                        if (p1score + p2score + 1 <= this.frames)
                        {


                            // The label string is rebuilt on every drawn frame and stored in the
                            // framesind field.
                            this.framesind = (this.p1score + this.p2score + 1).ToString() + "/" + this.frames.ToString();
                            // Centring: the string's measured width is truncated to int and half
                            // the spare width of the 1280 px buffer becomes x. A 100 px wide label
                            // starts at x = 590.
                            drawOutlineText(this.framesind, new Vector2((1280 - (int)this.playernames.MeasureString(this.framesind).X) / 2, 535), this.playernames, Color.Black, Color.White, 2);
                        }
                    }

                    // AGAINSTTHECLOCK is the clock mode. It shows no ball panels and no game counter,
                    // only the clock further down.
                    if (gamestate < 90 && this.gametype != AGAINSTTHECLOCK)
                    {
                        //p1 ball display

                        if (this.p1reqcolour1 != this.p1reqcolour2)
                        {
                            ((Game1)Game).spriteBatch.Draw(this.ballyellowred, new Vector2(200, 150), Color.White);

                        }
                        else
                        {
                            // Equal required colours mean one colour is assigned, and its ball is
                            // drawn. Any other value draws no ball, but the potted
                            // count is still shown.
                            if (this.p1reqcolour1 == RED)
                            {
                                ((Game1)Game).spriteBatch.Draw(this.ballred, new Vector2(200, 150), Color.White);
                            }

                            // These are separate if statements, not else-if, so the ball image
                            // drawn depends only on which constant p1reqcolour1 equals.
                            if (this.p1reqcolour1 == YELLOW)
                            {
                                ((Game1)Game).spriteBatch.Draw(this.ballyellow, new Vector2(200, 150), Color.White);
                            }

                            // When BLACK is the required colour, the black ball is shown in the
                            // same slot.
                            if (this.p1reqcolour1 == BLACK)
                            {
                                ((Game1)Game).spriteBatch.Draw(this.ballblack, new Vector2(200, 150), Color.White);
                            }


                            // The potted count sits to the right of and below the ball icon at
                            // (200, 150), with a 1 px gray outline. It is drawn only when the two
                            // required colours are equal.
                            drawOutlineText(this.p1potted.ToString(), new Vector2(225, 169), this.playernames, Color.Gray, Color.White, 1);
                        }

                        //p2 ball display
                        if (this.p2reqcolour1 != this.p2reqcolour2)
                        {
                            ((Game1)Game).spriteBatch.Draw(this.ballyellowred, new Vector2(898, 150), Color.White);

                        }
                        else
                        {
                            // Player 2's panel repeats the player 1 logic at x 898 in place of x
                            // 200, reading p2reqcolour1, p2reqcolour2 and p2potted.
                            if (this.p2reqcolour1 == RED)
                            {
                                ((Game1)Game).spriteBatch.Draw(this.ballred, new Vector2(898, 150), Color.White);
                            }

                            // Same separate-if pattern as player 1, so only the constant equal to
                            // p2reqcolour1 picks the image.
                            if (this.p2reqcolour1 == YELLOW)
                            {
                                ((Game1)Game).spriteBatch.Draw(this.ballyellow, new Vector2(898, 150), Color.White);
                            }

                            // The black ball for player 2 uses the same slot as the other colours.
                            if (this.p2reqcolour1 == BLACK)
                            {
                                ((Game1)Game).spriteBatch.Draw(this.ballblack, new Vector2(898, 150), Color.White);
                            }
                            // The count for player 2 is placed at x 924, next to the right-hand
                            // ball icon.
                            drawOutlineText(this.p2potted.ToString(), new Vector2(924, 169), this.playernames, Color.Gray, Color.White, 1);
                        }

                    }
                    // if time trial mode, show the clock
                    if (this.gametype == AGAINSTTHECLOCK && clock != -1)
                    {
                        // The value shown is clock / 60. The same expression is measured and
                        // drawn, so the centring matches the text. A clock of -1 hides the display
                        // entirely, as the condition above requires.
                        drawOutlineText((this.clock / 60).ToString(), new Vector2((1280 - (int)this.bigscorefont.MeasureString((this.clock / 60).ToString()).X) / 2, 520), this.bigscorefont, Color.Black, Color.White, 2);
                    }

                    // menufilter is drawn full screen at the origin over everything queued before
                    // it in this batch, including the HUD.
                    if (this.gamestate == SELECTFRAMESA)
                    {
                        ((Game1)Game).spriteBatch.Draw(this.menufilter, new Vector2(0, 0), Color.White);
                    }
                    // TIMERGAMESTARTA also gets the full-screen filter. No text is drawn over it
                    // in this method.
                    if (this.gamestate == TIMERGAMESTARTA)
                    {
                        ((Game1)Game).spriteBatch.Draw(this.menufilter, new Vector2(0, 0), Color.White);
                    }
                    // draw popup msgs here
                    if (this.popupmsgTimeout > 0)
                    {

                        // Fade-in phase: for the first 10 ticks after a message is
                        // raised, opacity grows from 0 as the remaining time drops away from
                        // popupmsgmaxtime.
                        if (this.popupmsgTimeout > this.popupmsgmaxtime - 10)
                        {
                            // Worked example of the fade-in: with popupmsgmaxtime 100 and a
                            // timeout of 95, opacity is 5, and it reaches 9 at timeout 91, the
                            // last tick of this phase.
                            this.popupopacity = this.popupmsgmaxtime - this.popupmsgTimeout;

                        }

                        // Fade-out phase: during the last 10 ticks, opacity equals the
                        // remaining ticks, so it falls to 0 as the timeout runs out. Between the
                        // two phases popupopacity keeps its last value.
                        if (this.popupmsgTimeout < 10)
                        {
                            // At timeout 9 opacity is 9, and at timeout 1 it is 1. The block is
                            // skipped once the timeout reaches 0, so opacity 0 is never drawn from
                            // here.
                            this.popupopacity = this.popupmsgTimeout;
                        }
                        // The countdown is skipped while the timeout equals 980, so a popup whose
                        // timeout is set to exactly 980 stays up until other code changes the
                        // timeout.
                        if (this.popupmsgTimeout != 980)
                        {
                            // The decrement happens in Draw, so a popup's lifetime is measured in
                            // drawn frames.
                            this.popupmsgTimeout--;
                        }

                        // draw popup scene
                        ((Game1)Game).spriteBatch.Draw(this.popupbg, new Vector2(360, 300), new Color((byte)255, (byte)255, (byte)255, (byte)((this.popupopacity + 1) * 5)));
                        // clever floating maths to centre the text
                        drawOutlineText(this.popupmsgString, new Vector2((1280 - (int)this.playernames.MeasureString(this.popupmsgString).X) / 2, 315), this.playernames, new Color((byte)0, (byte)0, (byte)0, (byte)((this.popupopacity + 1) * 25)), new Color((byte)255, (byte)255, (byte)255, (byte)((this.popupopacity + 1) * 25)), 2);

                    }
                    // The main menu draws the filter and logo, then five fixed items centred
                    // horizontally, 70 px apart from y 150 to 430. A sixth item appears at y 500
                    // in trial mode. The entry whose index equals mainmenupos is white and the
                    // rest are DarkSlateGray.
                    if (this.gamestate == MAINMENU)
                    {


                        ((Game1)Game).spriteBatch.Draw(this.menufilter, new Vector2(0, 0), Color.White);
                        ((Game1)Game).spriteBatch.Draw(this.logo, new Vector2(0, 0), Color.White);
                        // Guide.IsTrialMode is the XNA GamerServices trial flag, and it adds both
                        // the trial label and the extra menu entry.
                        if (Guide.IsTrialMode)
                        {
                            drawOutlineText("Trial version", new Vector2((1280 - (int)this.bigscorefont.MeasureString("Trial version").X) / 2, 100), this.playernames, Color.Black, Color.Orange, 2);
                        }



                        // Index 0 is the top entry. Each item is measured with the font it is
                        // drawn with, so it stays centred.
                        if (this.mainmenupos == 0)
                        {
                            drawOutlineText("1 player match", new Vector2((1280 - (int)this.bigscorefont.MeasureString("1 player match").X) / 2, 150), this.bigscorefont, Color.Black, Color.White, 2);

                        }
                        else
                        {
                            drawOutlineText("1 player match", new Vector2((1280 - (int)this.bigscorefont.MeasureString("1 player match").X) / 2, 150), this.bigscorefont, Color.Black, Color.DarkSlateGray, 2);
                        }

                        // Index 1 follows the same highlight rule, 70 px lower.
                        if (this.mainmenupos == 1)
                        {

                            drawOutlineText("2 player match", new Vector2((1280 - (int)this.bigscorefont.MeasureString("2 player match").X) / 2, 220), this.bigscorefont, Color.Black, Color.White, 2);
                        }
                        else
                        {
                            drawOutlineText("2 player match", new Vector2((1280 - (int)this.bigscorefont.MeasureString("2 player match").X) / 2, 220), this.bigscorefont, Color.Black, Color.DarkSlateGray, 2);
                        }
                        // Index 2 is the first of the two clock-mode entries.
                        if (this.mainmenupos == 2)
                        {

                            drawOutlineText("1 player vs clock", new Vector2((1280 - (int)this.bigscorefont.MeasureString("1 player vs clock").X) / 2, 290), this.bigscorefont, Color.Black, Color.White, 2);

                        }
                        else
                        {
                            drawOutlineText("1 player vs clock", new Vector2((1280 - (int)this.bigscorefont.MeasureString("1 player vs clock").X) / 2, 290), this.bigscorefont, Color.Black, Color.DarkSlateGray, 2);
                        }

                        // Index 3, the two-player clock entry, is at y 360.
                        if (this.mainmenupos == 3)
                        {

                            drawOutlineText("2 player vs clock", new Vector2((1280 - (int)this.bigscorefont.MeasureString("2 player vs clock").X) / 2, 360), this.bigscorefont, Color.Black, Color.White, 2);
                        }
                        else
                        {
                            drawOutlineText("2 player vs clock", new Vector2((1280 - (int)this.bigscorefont.MeasureString("2 player vs clock").X) / 2, 360), this.bigscorefont, Color.Black, Color.DarkSlateGray, 2);
                        }
                        // Index 4 is the last entry shown outside trial mode, so a highlight at
                        // index 5 is only visible in trial mode.
                        if (this.mainmenupos == 4)
                        {

                            drawOutlineText("exit", new Vector2((1280 - (int)this.bigscorefont.MeasureString("exit").X) / 2, 430), this.bigscorefont, Color.Black, Color.White, 2);
                        }

                        else
                        {
                            drawOutlineText("exit", new Vector2((1280 - (int)this.bigscorefont.MeasureString("exit").X) / 2, 430), this.bigscorefont, Color.Black, Color.DarkSlateGray, 2);
                        }
                        // The unlock entry exists only in trial mode, so index 5 has a visible
                        // item only there.
                        if (Guide.IsTrialMode)
                        {
                            if (this.mainmenupos == 5)
                            {

                                drawOutlineText("unlock full version", new Vector2((1280 - (int)this.bigscorefont.MeasureString("unlock full version").X) / 2, 500), this.bigscorefont, Color.Black, Color.White, 2);
                            }

                            else
                            {
                                drawOutlineText("unlock full version", new Vector2((1280 - (int)this.bigscorefont.MeasureString("unlock full version").X) / 2, 500), this.bigscorefont, Color.Black, Color.DarkSlateGray, 2);
                            }


                        }
                        // The footer line is left-aligned at x 100, the same spot the
                        // frame-selection help line uses.
                        drawOutlineText("(c) 2010 TALREBEX", new Vector2(100, 550), this.playernames, Color.Black, Color.White, 2);
                    }
                    // flash the thinking... on cpu turn
                    if (this.gamestate == CPUAIM || this.gamestate == CPUAIM2 || this.gamestate == CPUAIMSAFETY)
                    {
                        // The increment lives in Draw, so the blink rate follows the draw rate.
                        // After the increment, values 1 to 24 show the text, 25 to 51 hide it, and
                        // 51 resets to 0, giving 24 visible frames out of every 51.
                        this.flash++;
                        // flash counts up once per drawn frame and resets after passing 50.
                        // "thinking..." shows only while the count is below 25, which
                        // makes it blink.
                        if (this.flash < 25)
                        {
                            // Drawn at a fixed spot near the right-hand player panel with a 1 px
                            // outline.
                            drawOutlineText("thinking...", new Vector2(890, 225), this.playernames, Color.Black, Color.White, 1);
                        }
                        // Reset happens after the visibility test, so the frame that reaches 51 is
                        // a hidden one.
                        if (this.flash > 50)
                        {
                            this.flash = 0;
                        }
                    }
                    // The game-count chooser dims the screen and shows a centred title, the
                    // current frames value below it and a fixed help line. frames is the same
                    // value that bounds the "n/frames" counter shown in play.
                    if (gamestate == SELECTFRAMES2)
                    {
                        ((Game1)Game).spriteBatch.Draw(this.menufilter, new Vector2(0, 0), Color.White);
                        // Title and value are each centred by measuring the exact string drawn.
                        drawOutlineText("number of games", new Vector2((1280 - (int)this.bigscorefont.MeasureString("number of games").X) / 2, 200), this.bigscorefont, Color.Black, Color.Orange, 2);
                        // frames is converted to a string twice, once to measure and once to draw.
                        // Both give the same text, so the centring holds.
                        drawOutlineText(this.frames.ToString(), new Vector2((1280 - (int)this.bigscorefont.MeasureString(this.frames.ToString()).X) / 2, 300), this.bigscorefont, Color.Black, Color.Orange, 2);
                        // The help line is left-aligned at the same position as the main menu
                        // footer.
                        drawOutlineText("[up][down] - select   [A] - continue", new Vector2(100, 550), this.playernames, Color.Black, Color.White, 2);
                    }
                    // The START screen adds only the filter and a centred "press start" line,
                    // drawn over whatever the earlier branches queued.
                    if (this.gamestate == START)
                    {
                        ((Game1)Game).spriteBatch.Draw(this.menufilter, new Vector2(0, 0), Color.White);
                        // Placed at y 455, below the logo area used by the main menu.
                        drawOutlineText("press start", new Vector2((1280 - (int)this.playernames.MeasureString("press start").X) / 2, 455), this.playernames, Color.Black, Color.White, 2);
                    }
                    // Full-screen images are drawn at the origin after the filter, so they cover
                    // the HUD.
                    if (this.gamestate == SHOWCONTROLS)
                    {
                        ((Game1)Game).spriteBatch.Draw(this.menufilter, new Vector2(0, 0), Color.White);
                        ((Game1)Game).spriteBatch.Draw(this.controls, new Vector2(0, 0), Color.White);
                    }
                    // The rules screen uses the same filter-then-image order as the controls
                    // screen.
                    if (this.gamestate == SHOWINFO)
                    {
                        ((Game1)Game).spriteBatch.Draw(this.menufilter, new Vector2(0, 0), Color.White);
                        ((Game1)Game).spriteBatch.Draw(this.poolrules, new Vector2(0, 0), Color.White);
                    }

                    // UPSELL and UPSELLEXIT draw the same buy image. Any difference between them
                    // lies outside Draw.
                    if (this.gamestate == UPSELL)
                    {
                        ((Game1)Game).spriteBatch.Draw(this.menufilter, new Vector2(0, 0), Color.White);
                        ((Game1)Game).spriteBatch.Draw(this.buy, new Vector2(0, 0), Color.White);
                    }
                    // Same drawing as UPSELL.
                    if (this.gamestate == UPSELLEXIT)
                    {
                        ((Game1)Game).spriteBatch.Draw(this.menufilter, new Vector2(0, 0), Color.White);
                        ((Game1)Game).spriteBatch.Draw(this.buy, new Vector2(0, 0), Color.White);
                    }

                    // The bottom button strip appears only while gTime is below 1190 and gamestate
                    // compares below TIMERGAMESTART2, so it depends on the numeric order of the
                    // state constants. The End that follows sends the whole HUD batch to the
                    // device in call order.
                    if (this.gamestate < TIMERGAMESTART2 && this.gTime < 1190)
                        ((Game1)Game).spriteBatch.Draw(this.bottombuttons, new Vector2(50, 550), Color.White);
                    ((Game1)Game).spriteBatch.End();
                }
            }
        }

    }
}
