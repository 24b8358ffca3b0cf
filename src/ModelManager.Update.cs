/*
 * Runs the pool game one tick at a time. Each call samples both pads and the keyboard, then walks
 * a long chain of separate if blocks keyed on the shared integer gamestate, plus a second chain
 * keyed on demogamestate for the computer-only demo. A block that changes the state can therefore
 * hand control to a block further down within the same tick, while a block further up only sees
 * the change on the next tick. Three shared counters pace everything: inputdelay debounces input
 * and is counted down by whichever blocks run, popupmsgTimeout holds transitions until a message
 * has had its time, and clock counts down timed games. A match runs from the menu through table
 * setup, ball-in-hand placement and aiming, then to the balls-moving states that judge each shot,
 * and on to win and game-over states that lead back to the menu; the computer opponent finds its
 * shots by sweeping an angle and trial-running each candidate with moveTBalls before putting the
 * balls back.
 */
#region Using

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

#endregion

namespace _galreLin
{
	/// <summary>
	/// This is a game component that implements IUpdateable.
	/// </summary>
	public partial class ModelManager : DrawableGameComponent
	{
		/// <summary>
		/// Called by the framework once per tick. All game state lives in fields of this partial
		/// class, so everything this method does shows up as changes to those fields, to the
		/// cameras and Random on Game1, to MediaPlayer and to the balls list. Every camera access
		/// casts Game to Game1, so the component only works when added to a Game1 instance.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
            // The try wraps the whole tick. The empty catch at the end means that when any helper
            // throws, the rest of that tick's blocks and base.Update are skipped. Fields already
            // changed earlier in the tick keep their new values, and the next tick starts again
            // from the top.
            try
            {
                // While the system guide overlay is visible, for example after one of the
                // Guide.ShowSignIn calls further down opens it, nothing in this method runs. No
                // counter moves, the clock does not count, and base.Update is not called until the
                // overlay closes.
                if (Guide.IsVisible == false)
                {
                    // Cleared at the top of every tick and set again by the pause, controls and
                    // info blocks. Those blocks sit above the clock block, so a tick spent on any
                    // of those screens does not count down the timed-game clock.
                    stoptheclock = false;

                    // Runs in every state, menus and demo included, before the pad states for this
                    // tick are sampled.
                    movemovecam();
                    // Both pad states are read once per tick and reused by every block below.
                    // player1 is chosen in START. player2 is set by the Start-polling loops, so
                    // both states can read the same controller until a different pad joins.
                    gamePad1State = GamePad.GetState(player1);
                    gamePad2State = GamePad.GetState(player2);



                    // LeftShoulder on player 1's pad toggles music. While it is held, the shared
                    // inputdelay counts down one step per tick; once it reaches zero the toggle
                    // fires and re-arms at 100, so a held button flips the music about every 101
                    // ticks. Holding it also drains any delay another block has just set.
                    if (gamePad1State.Buttons.LeftShoulder == ButtonState.Pressed)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            // Turning music off stops playback. Turning it on restarts gameMusic
                            // from the beginning on repeat in whatever state is showing, so on the
                            // main menu the game track plays until a later menu or start action
                            // restarts introMusic.
                            if (music)
                            {
                                music = false;
                                MediaPlayer.Stop();
                                inputdelay = 100;
                            }
                            else
                            {
                                music = true;
                                MediaPlayer.Stop();
                                MediaPlayer.IsRepeating = true;
                                MediaPlayer.Play(gameMusic);
                                inputdelay = 100;
                            }
                        }
                    }

                    #region zoomLimits

                    // Zoom is clamped to 20–500 once per tick, before any aiming block changes it,
                    // so a change made later in the tick can sit outside the range until the next
                    // tick. Example: zoom 499.8 plus a full stick push of 1.0 gives 500.8, which
                    // the next tick pulls back to 500. The computer's search sets 400, inside the
                    // range.
                    if (((Game1)Game).camera.zoom < 20)
                    {
                        ((Game1)Game).camera.zoom = 20;
                    }


                    if (((Game1)Game).camera.zoom > 500)
                    {
                        ((Game1)Game).camera.zoom = 500;
                    }

                    #endregion


                    #region setPlayerNames

                    
                    // Names are rebuilt every tick from the stored gamer objects. Any name
                    // assigned elsewhere therefore lasts only until the next tick, and a null
                    // gamer falls back to the default label.
                    if (gamer2 != null)
                    {
                        p2name = gamer2.Gamertag;
                    }
                    else
                    {
                        p2name = "player 2";
                    }

                    if (gamer != null)
                    {
                        p1name = gamer.Gamertag;
                    }
                    else
                    {
                        p1name = "player 1";
                    }


                    // In one-player games the second name is forced to the fixed computer label
                    // every tick, whatever gamer2 holds.
                    if (players == 1)
                    {
                        p2name = "xbox 360";
                    }

                    #endregion


                    #region controlsScreens

                    // X opens the controls screen from any state other than the two help screens.
                    // The current state is saved in oldgamestate so closing can return to it.
                    // Because the info screen is excluded as well, opening controls from within
                    // info cannot overwrite oldgamestate with a help state.
                    if (gamestate != SHOWCONTROLS && gamestate != SHOWINFO)
                    {
                        if (gamePad1State.Buttons.X == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.X) == true)
                        {
                            // The held key counts the shared delay down rather than firing at
                            // once, so the screen opens only after inputdelay has drained. With
                            // the delay already at zero it opens on the first tick X is down.
                            if (inputdelay > 0)
                            {
                                inputdelay--;
                            }
                            else
                            {
                                oldgamestate = gamestate;
                                gamestate = SHOWCONTROLS;
                                // The 30 ticks stop the same held press from closing the screen
                                // straight away. The SHOWCONTROLS block further down counts this
                                // off every tick, starting in this same tick, and only re-reads X
                                // once it reaches zero.
                                inputdelay = 30;
                            }
                        }
                    }

                    // B opens the info screen under the same rules as the controls screen; both
                    // screens share oldgamestate and inputdelay.
                    if (gamestate != SHOWINFO && gamestate != SHOWCONTROLS)
                    {
                        if (gamePad1State.Buttons.B == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.B) == true)
                        {
                            if (inputdelay > 0)
                            {
                                inputdelay--;
                            }
                            else
                            {
                                oldgamestate = gamestate;
                                gamestate = SHOWINFO;
                                inputdelay = 30;
                            }
                        }
                    }



                    #endregion

                    #region pause

                    // This block sits above the pause-key block. On the tick the game is paused it
                    // has already been passed, so the paused screen first reacts on the next tick,
                    // and only once the 50-tick delay set on pausing has drained.
                    if (gamestate == PAUSED)
                    {
                        stoptheclock = true;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            // Start or H resumes the saved state. Both tests run in the same tick,
                            // so if a resume key and a quit key are both down, the later test wins
                            // and the game heads to the menu.
                            if (gamePad1State.Buttons.Start == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.H) == true)
                            {
                                inputdelay = 50;
                                gamestate = oldgamestate;
                                // Setting the popup timer to 10 shortens the 999-tick pause prompt
                                // so it clears soon after play resumes.
                                popupmsgTimeout = 10;
                            }
                            if (gamePad1State.Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.G) == true)
                            {
                                inputdelay = 50;
                                // BACKTOMAINMENU is handled further down in this same tick, so the
                                // menu, the demo and the intro music all start at once.
                                gamestate = BACKTOMAINMENU;
                                popupmsgTimeout = 10;
                            }
                        }
                    }

                    #endregion


                    #region showControls

                    // To close, inputdelay must first reach zero. This block counts it down every
                    // tick even with X released, so the screen stays up for at least the 30 ticks
                    // set when it opened.
                    if (gamestate == SHOWCONTROLS)
                    {
                        stoptheclock = true;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (gamePad1State.Buttons.X == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.X) == true)
                            {
                                // After closing, a still-held X reaches the opener above again and
                                // counts this 40-tick delay down, so it reopens the screen only
                                // after another 40 ticks.
                                inputdelay = 40;
                                gamestate = oldgamestate;
                            }
                        }
                    }

                    #endregion

                    #region showInfo

                    // Uses the same timing as the controls screen, with B as both opener and
                    // closer.
                    if (gamestate == SHOWINFO)
                    {
                        stoptheclock = true;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (gamePad1State.Buttons.B == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.B) == true)
                            {
                                inputdelay = 40;
                                gamestate = oldgamestate;
                            }
                        }
                    }

                    #endregion

                    #region pauseKey

                    // Back on the pad or H on the keyboard pauses. Only states whose number is
                    // below 90 can be paused; in any other state, holding the key still drains
                    // inputdelay.
                    if (gamestate != PAUSED)
                    {
                        if (gamePad1State.Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.H) == true)
                        {
                            if (inputdelay > 0)
                            {
                                inputdelay--;
                            }
                            else
                            {
                                if (gamestate < 90)
                                {
                                    oldgamestate = gamestate;
                                    // The 999 timeout keeps this prompt up far longer than the
                                    // usual 200. Resuming or quitting sets the timer to 10.
                                    gamestate = PAUSED;
                                    inputdelay = 50;
                                    popupMsg("[start] continue : [back] quit", 999);
                                }
                            }
                        }
                    }

                    #endregion

                    #region clock

                    // The clock only runs when `gametype` is AGAINSTTHECLOCK and counts frames, not
                    // seconds. It is frozen while `stoptheclock` is set, and -1 means not running.
                    if (gametype == AGAINSTTHECLOCK && stoptheclock == false)
                    {
                        // Worked example: a clock of 1 becomes 0 and ends the game in this tick. A
                        // clock already at 0 goes to -1, is clamped back to 0, and also ends the
                        // game. The clock is then set to -1, so it stays stopped until
                        // TIMERNEXTFRAME loads it again.
                        if (clock != -1)
                        {
                            clock--;
                            if (clock < 0)
                            { clock = 0;
          }
                            if (clock == 0)
                            {
                                clock = -1;
                                popupMsg("Time up", 200);
                                // Nothing in TIMERTIMEUP counts this delay down. In a two-player
                                // timed game, TIMERNEXTFRAME therefore waits these 100 ticks after
                                // the "Time up" popup before laying out player 2's table.
                                inputdelay = 100;
                                gamestate = TIMERTIMEUP;
                            }
                        }
                    }




                    #endregion

                    #region timerTimeUp

                    // Balls keep moving while the "Time up" popup shows, but no score is recounted
                    // here, because only TIMERP1BIM and TIMERP2BIM count pocketed balls. The
                    // result is decided on the first tick the popup timer is no longer positive.
                    if (gamestate == TIMERTIMEUP)
                    {
                        if (popupmsgTimeout > 0)
                        {
                            moveBalls();
                        }
                        else
                        {
                             moveBalls();
                            // In the one-player timed game the score shown is the pocketed-ball
                            // count that TIMERP1BIM last left in p1score.
                            if (players == 1)
                            {
                                popupMsg("you scored " + p1score, 200);
                                gamestate = TIMERGAMEOVER;
                            }
                            else
                            {
                                moveBalls();
                                // In two-player timed play, player 1's time running out starts
                                // player 2's turn: playerbreak 2 makes TIMERNEXTFRAME send it to
                                // TIMERP2SETWHITE with a re-racked table and a full clock. p1score
                                // is kept, because only TIMERP1BIM writes it and TIMERNEXTFRAME
                                // leaves the scores alone.
                                if (currentPlayer == 1)
                                {
                                    currentPlayer = 2;
                                    playerbreak = 2;
                        gamestate= TIMERNEXTFRAME;
                                    //player2 is current;
                                }
                                else
                                {
                                    // Exactly one of the three popups fires, because the tests
                                    // cover greater, less and equal.
                                    gamestate = TWOPTIMERGAMEOVER;
                                    if (p1score > p2score)
                                    {
                                        popupMsg(p1name + " Wins", 200);
                                    }
                                    if (p1score < p2score)
                                    {
                                        popupMsg(p2name + " Wins", 200);
                                    }
                                    if (p1score == p2score)
                                    {
                                        popupMsg("Draw", 200);
                                    }
                                }


                            }
                        }
                    }

                    #endregion

                    #region gameover
                    // Both timed game-over states wait for the result popup to run out, then set
                    // BACKTOMAINMENU, which the block further down handles in the same tick.
                    if (gamestate == TWOPTIMERGAMEOVER)
                    {
                        if (popupmsgTimeout <= 0)
                        {
                            gamestate = BACKTOMAINMENU;
                        }
                    }
                    if (gamestate == TIMERGAMEOVER)
                    {
                        if (popupmsgTimeout <= 0)
                        {
                            gamestate = BACKTOMAINMENU;
                        }
                    }

                    #endregion




                    #region backToMainMenu

                    // Going back to the menu turns the demo on again. demogamestate restarts at
                    // DEMOCPUAIM, and the demo blocks, which test only demogamestate, begin their
                    // own aim-and-shoot loop while the menu shows.
                    if (gamestate == BACKTOMAINMENU)
                    {
                        demomode = true;
                        demogamestate = DEMOCPUAIM;
                        gamestate = MAINMENU;
                        MediaPlayer.Stop();
                        MediaPlayer.IsRepeating = true;
                        if (music)
                        {
                            // introMusic is restarted on repeat only when music is on; otherwise
                            // playback just stays stopped.
                            MediaPlayer.Play(introMusic);
                        }

                    }

                    #endregion





                    //after the first frame sets up, reset the viewcam
                    // so that the intro animation doesn't slide to a new position.
                    if (currentCamera == CAMERA_AIM && movecam == 0)
                    {
                        ((Game1)Game).viewcam.zoom = ((Game1)Game).camera.zoom;
                        ((Game1)Game).viewcam.verticalAngle = ((Game1)Game).camera.verticalAngle;
                        ((Game1)Game).viewcam.horizontalAngle = ((Game1)Game).camera.horizontalAngle;
                        ((Game1)Game).viewcam.position = ((Game1)Game).camera.position;
                        ((Game1)Game).viewcam.targetPosition = ((Game1)Game).camera.targetPosition;
                    }
                    #region start
                    //start
                    if (gamestate == START)
                    {
                        // Before anyone is known as player 1, all four pad slots are polled. The
                        // first pad whose Start is down becomes player1, and every later
                        // gamePad1State read follows that pad. The volume is set on every tick
                        // spent waiting here.
                        MediaPlayer.Volume = 0.3f;
                        for (int index = 0; index < 4; index++)
                        {
                            GamePadState padState = GamePad.GetState((PlayerIndex)index);
                            if (padState.Buttons.Start == ButtonState.Pressed)
                            {
                                // PlayerIndex values 0–3 match the four slots polled here, so the
                                // cast is always a valid pad.
                                player1 = (PlayerIndex)index;
                                gamestate = MAINMENU;
                                MediaPlayer.Stop();
                                MediaPlayer.IsRepeating = true;
                                if (music)
                                {
                                    MediaPlayer.Play(introMusic);
                                }
                                // The table is racked and demogamestate set to DEMOCPUAIM, so the
                                // demo blocks begin aiming on a fresh rack while the menu shows.
                                // MAINMENU's block is further down and runs in this same tick.
                                setupTable();
                                demogamestate = DEMOCPUAIM;
                                MediaPlayer.Stop();
                                MediaPlayer.IsRepeating = true;
                                if (music)
                                {
                                    MediaPlayer.Play(introMusic);
                                }
                            }
                            // Keyboard Z does the same but leaves player1 unchanged, so the pad
                            // index set earlier, or the field's default, stays in use. The test
                            // sits inside the pad loop, so it is checked once for each of the four
                            // slots in the tick.
                            if (Keyboard.GetState().IsKeyDown(Keys.Z))
                            {

                                gamestate = MAINMENU;
                                MediaPlayer.Stop();
                                MediaPlayer.IsRepeating = true;
                                if (music)
                                {
                                    MediaPlayer.Play(introMusic);
                                }
                                setupTable();
                                demogamestate = DEMOCPUAIM;
                                MediaPlayer.Stop();
                                MediaPlayer.IsRepeating = true;
                                if (music)
                                {
                                    MediaPlayer.Play(introMusic);
                                }

                            }
                        }
                    }
                    #endregion
                    #region STDGAMESTART
                    //STDGAMESTART
                    if (gamestate == STDGAMESTART)
                    {
                        // A standard match turns the demo off so its blocks stop moving the balls,
                        // then re-racks. Both players get the differing YELLOW/RED pair, which the
                        // shot-end rules read as an open table.
                        demogamestate = DEMOOFF;
                        demomode = false;

                        setupTable();
                        p1reqcolour1 = YELLOW;
                        p1reqcolour2 = RED;
                        p2reqcolour1 = YELLOW;
                        p2reqcolour2 = RED;
                        // Random.Next(1, 3) excludes its upper bound, so playerbreak is 1 or 2.
                        // NEXTFRAME flips it before use, so a draw of 1 means player 2 breaks the
                        // first frame and a draw of 2 means player 1 does.
                        playerbreak = ((Game1)Game).rnd.Next(1, 3);
                        p1score = 0;
                        p2score = 0;
                        // Looks up the profile signed in on player 1's pad. With none, the sign-in
                        // overlay opens with one pane, not limited to online profiles, and the
                        // Guide.IsVisible check at the top holds the game until the overlay
                        // closes.
                        gamer = Gamer.SignedInGamers[player1];

                        if (gamer != null)
                        {
                            p1name = gamer.Gamertag;
                        }
                        else
                        {
                            Guide.ShowSignIn(1, false);
                        }
                        // The full-table camera is aimed just past the cue ball: each of X and Y
                        // is scaled by 1 + 1/9.5, while Z is copied. Example: a cue ball at (60,
                        // 10) gives a target of about (66.32, 11.05). cam_cueball runs both before
                        // and after the full-table setup.
                        cam_cueball();
                        ((Game1)Game).cameraFullTable.view_top();
                        ((Game1)Game).cameraFullTable.view_top();
                        ((Game1)Game).cameraFullTable.targetPosition.X = balls[0].getPosition().X + balls[0].getPosition().X / 9.5f;
                        ((Game1)Game).cameraFullTable.targetPosition.Y = balls[0].getPosition().Y + balls[0].getPosition().Y / 9.5f;
                        ((Game1)Game).cameraFullTable.targetPosition.Z = balls[0].getPosition().Z;
                        cam_cueball();
                        // NEXTFRAME's block sits further down, so it runs in this same tick and
                        // resets its counters at once. The frame itself is laid out when
                        // inputdelay and the popup timer allow.
                        gamestate = NEXTFRAME;
                    }
                    #endregion

                    #region timerGameStart
                    //TIMERGAMESTART
                    if (gamestate == TIMERGAMESTART)
                    {
                        // Timed games start with player 1 and the same profile lookup as the
                        // standard start. With two players and nobody yet joined, the "press
                        // start" prompt is raised before moving to the waiting state.
                        gamer = Gamer.SignedInGamers[player1];

                        if (gamer != null)
                        {
                            p1name = gamer.Gamertag;
                        }
                        else
                        {
                            Guide.ShowSignIn(1, false);
                        }
                        // currentPlayer is set to 1 here and again in TIMERGAMESTART2, so player
                        // 1's timed turn comes first whatever currentPlayer held before.
                        currentPlayer = 1;
                        if (players == 2 && player2loggedin == false)
                        {
                            popupMsg("player 2 press start", 999);
                        }
                        gamestate = TIMERGAMESTARTA;

                    }


                    // This runs in the same tick that TIMERGAMESTART sets it. While a second
                    // player is needed, every pad slot is polled each tick; nothing moves on until
                    // a Start press from a pad other than player 1's, or keyboard Z, marks player
                    // 2 as joined.
                    if (gamestate == TIMERGAMESTARTA)
                    {
                        // await "start" from player2.
                        if (players == 2 && player2loggedin == false)
                        {
                            for (int index = 0; index < 4; index++)
                            {
                                GamePadState padState = GamePad.GetState((PlayerIndex)index);
                                if (padState.Buttons.Start == ButtonState.Pressed)
                                {
                                    player2 = (PlayerIndex)index;
                                    // player2 is assigned before the comparison. If player 1's own
                                    // pad pressed Start, player2 is left pointing at that pad, and
                                    // gamePad2State reads player 1's controller until another pad
                                    // joins.
                                    if (player2 == player1)
                                    {
                                        player2loggedin = false;
                                    }
                                    else
                                    {
                                        player2loggedin = true;
                                        // Zeroing the popup timer clears the 999-tick "press
                                        // start" prompt as soon as player 2 joins.
                                        popupmsgTimeout = 0;
                                        gamer2 = Gamer.SignedInGamers[player2];
                                        if (gamer2 != null)
                                        {
                                            p2name = gamer2.Gamertag;
                                        }
                                        else
                                        {
                                            // With no profile on the joining pad, the sign-in
                                            // overlay opens and the game is held by the top-level
                                            // Guide check. Meanwhile gamer2 stays null, so the
                                            // per-tick name block shows the default second-player
                                            // label.
                                            Guide.ShowSignIn(1, false);
                                        }
                                    }
                                }
                                //broken because two player games receive unwanted input after frame finishes... so howzat can't be trapped for.
                                // so as not to brick two player games at the start of a frame, the keyboard has a check to stop / enable a 'ready wait'.
                                if (Keyboard.GetState().IsKeyDown(Keys.Z))
                                {
                                    // Keyboard Z marks player 2 as joined without touching player2
                                    // or gamer2, so the second pad index and the name keep
                                    // whatever they held.
                                    player2loggedin = true;
                                    popupmsgTimeout = 0;
                                }
                            }

                        }
                        else
                        {
                            // When no second player is needed, or once one has joined,
                            // TIMERGAMESTART2 further down runs in this same tick.
                            gamestate = TIMERGAMESTART2;
                        }

                    }

                    #endregion

                    #region new frame timer
                    // Sets up the timed match and falls through to TIMERNEXTFRAME, which sits
                    // further down, in the same tick. It turns the demo off so its blocks stop
                    // moving the balls.
                    if (gamestate == TIMERGAMESTART2)
                    {
                        currentPlayer = 1;
                        demogamestate = DEMOOFF;
                        demomode = false;

                        // Timed mode fixes the colours (player 1 on YELLOW, player 2 on RED). The
                        // open-table rules are never used there.
                        p1reqcolour1 = YELLOW;
                        // These pairs are equal per player, so the colour-assignment checks used
                        // in standard play see colours as already assigned.
                        p1reqcolour2 = YELLOW;
                        p2reqcolour1 = RED;
                        p2reqcolour2 = RED;
                        // Player 1 takes the first timed turn. In timed mode playerbreak only
                        // chooses which player's set-white state TIMERNEXTFRAME starts with.
                        playerbreak = 1;
                        p1score = 0;
                        p2score = 0;
                        cam_cueball();
                        ((Game1)Game).cameraFullTable.view_top();
                        ((Game1)Game).cameraFullTable.view_top();
                        ((Game1)Game).cameraFullTable.targetPosition.X = balls[0].getPosition().X + balls[0].getPosition().X / 9.5f;
                        ((Game1)Game).cameraFullTable.targetPosition.Y = balls[0].getPosition().Y + balls[0].getPosition().Y / 9.5f;
                        ((Game1)Game).cameraFullTable.targetPosition.Z = balls[0].getPosition().Z;
                        cam_cueball();
                        // The full-table camera is targeted exactly as in STDGAMESTART before
                        // handing over to TIMERNEXTFRAME.
                        gamestate = TIMERNEXTFRAME;
                    }
                    #endregion

                    #region standardModeP2
                    //2PLAYER
                    if (gamestate == 233)
                    {
                        // State 233 is tested as a literal. It sets currentPlayer to 2 every tick,
                        // then moves the cue ball with pad 2 or the arrow keys, and A or Q passes
                        // to P2AIM.
                        currentPlayer = 2;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {

                            if (gamePad2State.DPad.Up == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.Y > 0 || Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                if (balls[0].getPosition().X > 60)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad2State.DPad.Down == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.Y < 0 || Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                if (balls[0].getPosition().X < tableTopEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad2State.DPad.Left == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.X < 0 || Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                if (balls[0].getPosition().Y > tableLeftEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad2State.DPad.Right == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.X > 0 || Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                if (balls[0].getPosition().Y < tableRightEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                            }


                            // Confirming resets zoom to 100 and switches to the aim camera. The
                            // 50-tick delay means a still-held A does not start charging power in
                            // the aim state straight away.
                            if (gamePad2State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q) == true)
                            {
                                ((Game1)Game).camera.zoom = 100;
                                gamestate = P2AIM;
                                cam_cueball();
                                inputdelay = 50;
                                set_cam(CAMERA_AIM);
                            }
                        }
                    }
                    #endregion
                    #region p1SetWhite
                    // Player 1's ball in hand, reached at the start of a frame through P1BREAK or
                    // after player 2 pockets the white. The target list is cleared on every tick
                    // spent here.
                    if (gamestate == P1SETWHITE)
                    {
                        target.Clear();
                        // In the demo, ball in hand always goes to the computer through P2SETWHITE.
                        if (demomode == true)
                        {
                            gamestate = P2SETWHITE;
                        }
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            // Once the delay has run out, control and the full-table camera go to
                            // player 1, and whitePocketed is cleared because the white is back on
                            // the table; the shot-end rules read that flag.
                            currentPlayer = 1;
                            set_cam(CAMERA_FULLTABLE);
                            whitePocketed = false;
                            // The white is dropped at X 60 with a random whole-number Y, redrawn
                            // until cueballcollide() reports no overlap. The float edges are
                            // truncated toward zero and Random.Next excludes its upper bound.
                            // Example: with edges of -22.7 and 22.7, Y is drawn from -22 to 21.
                            do
                            {
                                balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                            } while (cueballcollide());
                            // inputdelay is already zero here, and P1SETWHITE2's block is directly
                            // below, so steering can begin in this same tick.
                            gamestate = P1SETWHITE2;
                        }


                    }
                    // This state keeps counting any remaining delay down first, so a later entry
                    // with a delay set waits before accepting steering.
                    if (gamestate == P1SETWHITE2)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 1;
                            // Ball-in-hand steering moves the white 0.5 per tick along one axis
                            // for each held direction. Up lowers X down to a floor of 60, down
                            // raises X up to tableTopEdge, and left and right move Y between
                            // tableLeftEdge and tableRightEdge. Any nonzero stick tilt counts as a
                            // full press, and when the step leaves cueballcollide() true the same
                            // step is taken back. Example: from X 70, holding up for 10 ticks
                            // brings the ball to 65.
                            if (gamePad1State.DPad.Up == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.Y > 0 || Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                if (balls[0].getPosition().X > 60)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad1State.DPad.Down == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.Y < 0 || Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                if (balls[0].getPosition().X < tableTopEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad1State.DPad.Left == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.X < 0 || Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                if (balls[0].getPosition().Y > tableLeftEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad1State.DPad.Right == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.X > 0 || Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                if (balls[0].getPosition().Y < tableRightEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                            }


                            // Confirming goes to P1AIM, which sits further down and so runs in
                            // this same tick, subject to the 50-tick delay set here.
                            if (gamePad1State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q) == true)
                            {
                                ((Game1)Game).camera.zoom = 100;
                                gamestate = P1AIM;// player1
                                cam_cueball();
                                inputdelay = 50;
                                set_cam(CAMERA_AIM);
                            }





                        }

                    }
                    #endregion


                    #region standardModeAim
                    //STATE 0
                    if (gamestate == P1AIM)
                    {
                        // In demo mode the state switches to CPUAIM. The rest of this block still
                        // runs for player 1 in this tick, and CPUAIM's block further down then
                        // picks up the new state.
                        if (demomode == true)
                        {
                            gamestate = CPUAIM;
                        }
                        // currentPlayer is set before the delay test, so it is correct even on
                        // ticks spent waiting.
                        currentPlayer = 1;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            // The status text is set on every aiming tick and cleared by P1BIM
                            // once the shot is played.
                            gameStatusMsg = "Player 1 Aim";
                            // NONE is the "nothing hit yet" marker. The ball-moving state reads it at
                            // end of shot to call a miss.
                            firstballhit = NONE;
                            p1foul = false;
                            // onTheBlack receives both of player 1's required colours by reference
                            // and may rewrite them. The end-of-shot checks in P1BIM read whatever
                            // values it leaves.
                            onTheBlack(ref p1reqcolour1, ref p1reqcolour2);
                            // Y or C cycles the camera and skips every other aim control for that
                            // tick. The 20-tick delay stops one press from cycling through several
                            // cameras.
                            if (gamePad1State.Buttons.Y == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.C))
                            {
                                next_cam();
                                inputdelay = 20;
                            }
                            else
                            {
                                // D-pad up and down zoom by 0.5 per tick. Keyboard O turns the
                                // horizontal angle by 0.01 and K turns it back by only 0.005. Left
                                // and right turn the vertical angle by 0.005, and each angle
                                // change calls updateTarget() so the aim target follows.
                                if (gamePad1State.DPad.Up == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Up))
                                {
                                    ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + 0.5f;
                                }
                                if (gamePad1State.DPad.Down == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Down))
                                {
                                    ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom - 0.5f;
                                }
                                if (Keyboard.GetState().IsKeyDown(Keys.O))
                                {
                                    ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle + 0.01f;
                                    updateTarget();
                                }
                                if (Keyboard.GetState().IsKeyDown(Keys.K))
                                {
                                    ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle - 0.005f;
                                    updateTarget();
                                }
                                if (gamePad1State.DPad.Left == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Left))
                                {
                                    ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle - 0.005f;
                                    updateTarget();
                                }
                                if (gamePad1State.DPad.Right == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Right))
                                {
                                    ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + 0.005f;
                                    updateTarget();
                                }
                                // The stick steers faster than the d-pad: a full tilt of 1.0 adds
                                // 1/30, about 0.033, per tick against 0.005 for the d-pad, while
                                // stick Y changes zoom by up to 1 per tick. The zoom clamp at the
                                // top of Update keeps zoom within 20–500 from the next tick on.
                                if (gamePad1State.ThumbSticks.Left.X != 0)
                                {
                                    ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + gamePad1State.ThumbSticks.Left.X / 30;
                                    updateTarget();
                                }
                                if (gamePad1State.ThumbSticks.Left.Y != 0)
                                {
                                    ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + gamePad1State.ThumbSticks.Left.Y;
                                }




                                // Every ball's velocity is zeroed on every aiming tick, so when
                                // the shot is struck in this same tick all the other balls are at
                                // rest.
                                for (int i = 0; i < balls.Count; i++)
                                {
                                    balls[i].xvel = 0;
                                    balls[i].yvel = 0;
                                }

                                // Balls pocketed on the last shot are moved off the table and the
                                // pocket markers cleared each aiming tick, before the shot is
                                // struck.
                                movePocketedBallsOffTable();
                                clearPocketed();
                                cam_cueball();
                                // Holding A or Q charges power by 0.1 per tick up to 6, so a full
                                // charge takes 60 ticks; 25 ticks of holding gives 2.5. Power only
                                // starts to build once the delay from the previous state has
                                // drained.
                                if (gamePad1State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q))
                                {
                                    power = power + 0.1f;
                                    if (power > 6)
                                    {
                                        power = 6;
                                    }
                                }
                                if (power > 0)
                                {

                                    // The shot fires on the first tick with power stored where
                                    // both Q and the pad's A are up. Letting go of the charging
                                    // button, whichever one was used, therefore releases the cue.
                                    if (Keyboard.GetState().IsKeyUp(Keys.Q))
                                    {
                                        if (gamePad1State.Buttons.A == ButtonState.Released)
                                        {
                                            // The cue travels from the camera through the cue
                                            // ball: the velocity is the negated, normalised
                                            // camera-to-ball vector, and only its X and Y parts
                                            // are used, so a raised camera lowers the speed.
                                            // Example: a camera offset of (3, 0, 4) normalises to
                                            // (0.6, 0, 0.8), and with power 5 the cue ball gets
                                            // xvel -3 and yvel 0.
                                            Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                                            balls[0].xvel = 0 - dirfacevect.X * power;
                                            balls[0].yvel = 0 - dirfacevect.Y * power;
                                            // power goes back to 0 so the next aiming state starts
                                            // uncharged, and the target and pocketedingo lists are
                                            // emptied for the new shot.
                                            power = 0;
                                            target.Clear();
                                            pocketedingo.Clear();
                                            // P1BIM counts these 100 ticks down and switches to
                                            // the full-table camera when the count reaches 10,
                                            // that is 90 ticks after the strike.
                                            inputdelay = 100;
                                            ballCue.Play();
                                            gamestate = P1BIM;
                                        }
                                    }
                                }
                            }

                        }
                    }

                    #endregion

                    #region standardModeAimP2

                    //"2: PLAYER2 AIM"
                    if (gamestate == P2AIM2)
                    {
                        //player2, not logged in. await login.
                        if (player2loggedin == false)
                        {
                            // Until player 2 joins, this state only polls for a Start from a pad
                            // other than player 1's, or for keyboard Z. No aiming happens, and the
                            // join prompt raised by P2AIM stays up until a join zeroes the popup
                            // timer.
                            for (int index = 0; index < 4; index++)
                            {
                                GamePadState padState = GamePad.GetState((PlayerIndex)index);
                                if (padState.Buttons.Start == ButtonState.Pressed)
                                {
                                    player2 = (PlayerIndex)index;
                                    if (player2 == player1)
                                    {
                                        player2loggedin = false;
                                    }
                                    else
                                    {
                                        player2loggedin = true;
                                        popupmsgTimeout = 0;
                                        gamer2 = Gamer.SignedInGamers[player2];
                                        if (gamer2 != null)
                                        {
                                            p2name = gamer2.Gamertag;
                                        }
                                        else
                                        {
                                            Guide.ShowSignIn(1, false);
                                        }
                                    }
                                }
                                if (Keyboard.GetState().IsKeyDown(Keys.Z))
                                {
                                    player2loggedin = true;
                                    popupmsgTimeout = 0;
                                }
                            }
                        }
                        else
                        {
                            // Once player 2 has joined, aiming works like P1AIM but reads
                            // gamePad2State. Here the camera-cycle press does not skip the other
                            // controls for that tick, and K turns the horizontal angle back by
                            // 0.01 rather than 0.005.
                            currentPlayer = 2;
                            if (inputdelay > 0)
                            {
                                inputdelay--;
                            }
                            else
                            {
                                if (gamePad2State.Buttons.Y == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.C))
                                {
                                    next_cam();
                                    inputdelay = 20;
                                }
                                // The status text, first-hit marker, foul flag and onTheBlack call
                                // are refreshed on every aiming tick, exactly as for player 1 but
                                // on player 2's fields.
                                gameStatusMsg = "Player 2 Aim";
                                firstballhit = NONE;
                                p2foul = false;
                                // onTheBlack works on player 2's colour pair by reference, so
                                // P2BIM's checks see any change it makes.
                                onTheBlack(ref p2reqcolour1, ref p2reqcolour2);
                                if (gamePad2State.DPad.Up == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Up))
                                {
                                    ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + 0.5f;
                                }
                                if (gamePad2State.DPad.Down == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Down))
                                {
                                    ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom - 0.5f;
                                }
                                if (Keyboard.GetState().IsKeyDown(Keys.O))
                                {
                                    ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle + 0.01f;
                                    updateTarget();
                                }
                                if (Keyboard.GetState().IsKeyDown(Keys.K))
                                {
                                    ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle - 0.01f;
                                    updateTarget();
                                }
                                if (gamePad2State.DPad.Left == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Left))
                                {
                                    ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle - 0.005f;
                                    updateTarget();
                                }
                                if (gamePad2State.DPad.Right == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Right))
                                {
                                    ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + 0.005f;
                                    updateTarget();
                                }
                                if (gamePad2State.ThumbSticks.Left.Y != 0)
                                {
                                    ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + gamePad2State.ThumbSticks.Left.Y;
                                }
                                if (gamePad2State.ThumbSticks.Left.X != 0)
                                {
                                    ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + gamePad2State.ThumbSticks.Left.X / 30;
                                    updateTarget();
                                }


                                // As for player 1: velocities are zeroed, pocketed balls moved off
                                // and pocket markers cleared on every aiming tick, so the shot
                                // starts from a still table.
                                for (int i = 0; i < balls.Count; i++)
                                {
                                    balls[i].xvel = 0;
                                    balls[i].yvel = 0;
                                }

                                movePocketedBallsOffTable();
                                clearPocketed();
                                cam_cueball();
                                // Charging matches player 1's: 0.1 per tick while A on pad 2 or Q
                                // is held, capped at 6.
                                if (gamePad2State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q))
                                {
                                    power = power + 0.1f;
                                    if (power > 6)
                                    {
                                        power = 6;
                                    }
                                }

                                // Released the same way as for player 1: the shot needs some power
                                // and both Q and pad 2's A up. The resulting state is P2BIM.
                                if (power > 0)
                                {
                                    if (Keyboard.GetState().IsKeyUp(Keys.Q))
                                    {
                                    if (gamePad2State.Buttons.A == ButtonState.Released)
                                    {

                                            Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                                            balls[0].xvel = 0 - dirfacevect.X * power;
                                            balls[0].yvel = 0 - dirfacevect.Y * power;
                                            power = 0;
                                            target.Clear();
                                            pocketedingo.Clear();
                                            inputdelay = 100;
                                            ballCue.Play();
                                            gamestate = P2BIM;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    #endregion standardModeAimP2

                    #region standardModeRun1
                    //BALLS MOVING
                    if (gamestate == P1BIM)
                    {
                        // Player 1's balls-moving state. The shot's 100-tick delay counts down
                        // here whether or not the balls are still rolling, and the camera switches
                        // to the full table when it reaches 10.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                            if (inputdelay == 10)
                            {
                                force_cam(CAMERA_FULLTABLE);
                            }
                        }
                        // The end-of-shot check further down runs on every tick and acts on the
                        // first tick areBallsMoving() reports false.
                        currentPlayer = 1;
                        gameStatusMsg = "";
                        // Steps the real table forward once per tick. The end-of-shot rules then
                        // read firstballhit and the four pocketed flags, which nothing in this
                        // state sets directly.
                        moveBalls();
                        target.Clear();
                        // While the balls run, only the keyboard moves the camera; pad input has
                        // no effect in this state. The steps here are 0.01 for both angles.
                        if (Keyboard.GetState().IsKeyDown(Keys.Up))
                        {
                            ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + 0.5f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.Down))
                        {
                            ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom - 0.5f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.O))
                        {
                            ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle + 0.01f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.K))
                        {
                            ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle - 0.01f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.Left))
                        {
                            ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle - 0.01f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.Right))
                        {
                            ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + 0.01f;
                        }

                        #region checkForEndOfShot
                        // End-of-shot rules for player 1. A required-colour pair that differs (RED
                        // and YELLOW) means the table is still open. An equal pair means the colour is
                        // assigned, and BLACK means player 1 is on the black. `firstballhit` still at
                        // NONE means the cue ball touched nothing.
                        if (areBallsMoving() == false)
                        {
                            // END OF SHOT!
                            if (firstballhit == NONE)
                            {
                                // A miss sets the foul and P2AIM, but the potted-ball rules below
                                // still run and may choose another state. The foul block at the
                                // end of this state then puts P2AIM back.
                                popupMsg("Miss", 200);
                                p1foul = true;
                                gamestate = P2AIM;
                                ((Game1)Game).camera.zoom = 100;
                            }
                            else
                            {
                                // Hitting the black first is a foul unless player 1's first
                                // required colour is BLACK, that is unless player 1 is on the
                                // black.
                                if (p1reqcolour1 != BLACK)
                                {
                                    if (firstballhit == BLACK)
                                    {
                                        p1foul = true;
                                        popupMsg("FOUL. Black hit first", 200);
                                    }
                                }

                                // When player 1 has an assigned colour (both entries equal), any
                                // other first contact is a foul. On an open table, with RED and
                                // YELLOW, any first contact passes this test. On the black both
                                // entries are BLACK, so only the black passes.
                                if (p1reqcolour1 == p1reqcolour2)
                                {
                                    if (firstballhit != p1reqcolour1)
                                    {
                                        p1foul = true;
                                        popupMsg("FOUL. Wrong ball hit", 200);
                                    }
                                }
                            }


                            #region pottedBalls
                            // Nothing went down. If player 2 fouled on the previous visit, player
                            // 1 keeps the table for another shot and that foul is used up. p2foul
                            // otherwise stays set until a shot like this uses it or player 2's
                            // next aim clears it.
                            if (whitePocketed == false && blackPocketed == false && redPocketed == false && yellowPocketed == false)
                            {
                                //no foul.
                                if (p2foul == true)
                                {
                                    p2foul = false;
                                    gamestate = P1AIM;
                                    cam_cueball();
                                    set_cam(CAMERA_AIM);
                                }
                                else
                                {
                                    gamestate = P2AIM;//player2
                                    ((Game1)Game).camera.zoom = 100;
                                }
                            }
                            else if (whitePocketed == true)
                            {
                                // The white and the black together lose the frame for player 1,
                                // whatever colours were assigned and whoever was on the black.
                                if (blackPocketed == true)
                                {
                                    p1foul = false;
                                    gameStatusMsg = "P2 WIN";
                                    popupMsg("Black pocketed!", 200);
                                    // p2score counts frames won. NEXTFRAME compares it with frames
                                    // to decide when the match ends.
                                    p2score++;
                                    gamestate = P2WIN;
                                }
                                else
                                {
                                    p1foul = true;
                                    // The in-off is a foul; the rest of this branch gives player 2
                                    // ball in hand.
                                    popupMsg("FOUL. White ball pocketed", 200);
                                    // After an in-off the cue ball is put back at X = 60 with a
                                    // random Y. P2SETWHITE then gives player 2 ball in hand.
                                    balls[0].pocketed = false;
                                    do
                                    {
                                    balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                                    } while (cueballcollide());
                                    // This state is what the foul block at the end of P1BIM leaves
                                    // in place, so the hand-over stays P2SETWHITE rather than
                                    // becoming P2AIM.
                                    gamestate = P2SETWHITE;
                                }

                            }
                            else if (blackPocketed == true)
                            {

                                // The black went down without the white. If player 1 was not yet
                                // on the black, player 2 takes the frame.
                                if (p1reqcolour1 != BLACK)
                                {
                                    p1foul = false;
                                    gameStatusMsg = "P2 WIN";
                                    popupMsg("Black pocketed!", 200);
                                    p2score++;
                                    gamestate = P2WIN;
                                }
                                else
                                {
                                    // On the black, potting a colour at the same time also loses
                                    // the frame. whitePocketed is already false in this branch, so
                                    // only red or yellow can set this off.
                                    if (whitePocketed == true || redPocketed == true || yellowPocketed == true)
                                    {
                                        p1foul = false;
                                        gameStatusMsg = "P2 WIN";
                                        popupMsg("Foul on black!", 200);
                                        p2score++;
                                        gamestate = P2WIN;
                                    }
                                    else
                                    {
                                        // A clean black while on it wins the frame. No popup is
                                        // raised here; P1WIN announces the result once the earlier
                                        // popup has run out.
                                        p1foul = false;
                                        gameStatusMsg = "P1 WIN";
                                        p1score++;
                                        gamestate = P1WIN;
                                    }

                                }

                            }
                            else if (redPocketed == true && yellowPocketed == true)
                            {
                                // Potting both colours on an open table sends player 1 to choose a
                                // colour in P1SELECTCOLOUR. If colours were already assigned, it is a
                                // foul.
                                if (p1reqcolour1 == p1reqcolour2)
                                {
                                    //choice was expected but fail to respond.
                                    p1foul = true;
                                    popupMsg("FOUL. Wrong ball pocketed", 200);
                                    gamestate = P2AIM;
                                    ((Game1)Game).camera.zoom = 100;
                                }
                                else
                                {
                                    // A choice is needed only when the table was still open, which
                                    // the differing pair shows.
                                    gamestate = P1SELECTCOLOUR;
                                }
                            }
                            else
                            {
                                // Exactly one colour went down. On an open table a red assigns RED
                                // to player 1 and YELLOW to player 2, and player 1 plays on. With
                                // colours assigned, potting one's own colour plays on, and potting
                                // the other colour is a foul that passes the turn. Example: player
                                // 1 on YELLOW pots only a red, so the foul popup shows and the
                                // game goes to P2AIM.
                                if (redPocketed == true)
                                {
                                    if (p1reqcolour1 != p1reqcolour2)
                                    {
                                        p1reqcolour1 = RED;
                                        p1reqcolour2 = RED;
                                        p2reqcolour1 = YELLOW;
                                        p2reqcolour2 = YELLOW;
                                        gamestate = P1AIM;
                                        cam_cueball();
                                        set_cam(CAMERA_AIM);
                                        ((Game1)Game).camera.zoom = 100;
                                    }
                                    else
                                    {
                                        if (p1reqcolour1 == RED)
                                        {
                                            gamestate = P1AIM;
                                            cam_cueball();
                                            set_cam(CAMERA_AIM);
                                            ((Game1)Game).camera.zoom = 100;
                                        }
                                        else
                                        {
                                            p1foul = true;
                                            popupMsg("FOUL. Wrong ball pocketed", 200);
                                            gamestate = P2AIM;
                                            ((Game1)Game).camera.zoom = 100;
                                        }
                                    }

                                }
                                // Yellow follows the same rules. The case where both colours went
                                // down was handled earlier in this chain, so at most one of these
                                // two blocks acts on a shot.
                                if (yellowPocketed == true)
                                {
                                    if (p1reqcolour1 != p1reqcolour2)
                                    {
                                        p1reqcolour1 = YELLOW;
                                        p1reqcolour2 = YELLOW;
                                        p2reqcolour1 = RED;
                                        p2reqcolour2 = RED;
                                        gamestate = P1AIM;
                                        cam_cueball();
                                        set_cam(CAMERA_AIM);
                                        ((Game1)Game).camera.zoom = 100;
                                    }
                                    else
                                    {
                                        if (p1reqcolour1 == YELLOW)
                                        {
                                            gamestate = P1AIM;
                                            cam_cueball();
                                            set_cam(CAMERA_AIM);
                                            ((Game1)Game).camera.zoom = 100;
                                        }
                                        else
                                        {
                                            popupMsg("FOUL. Wrong ball pocketed", 200);
                                            p1foul = true;
                                            gamestate = P2AIM;
                                            ((Game1)Game).camera.zoom = 100;
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        #endregion

                        // Any foul found above passes the turn to player 2. The exception is
                        // P2SETWHITE, where the in-off branch has already handed over ball in hand.
                        if (p1foul == true)
                        {
                            // Worked trace: player 1 on RED hits the black first but still pots a
                            // red. The red branch sets P1AIM, then this block sees p1foul and
                            // replaces it with P2AIM.
                            if (gamestate != P2SETWHITE)
                            {
                                gamestate = P2AIM;
                                ((Game1)Game).camera.zoom = 100;
                            }
                        }

                    }
                    #endregion
                    #region standardModeChooseBalls1
                    //STATE 8
                    if (gamestate == P1SELECTCOLOUR)
                    {
                        // Reached after player 1 pots both colours on an open table. Player 1 is
                        // given RED and player 2 YELLOW before asking, so confirming without
                        // pressing a direction keeps that split.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 1;
                            p1reqcolour1 = RED;
                            p1reqcolour2 = RED;
                            p2reqcolour1 = YELLOW;
                            p2reqcolour2 = YELLOW;
                            // The "Choose ball" prompt uses the long 999 timeout; confirming sets
                            // it to 10.
                            popupMsg("Choose ball", 999);
                            gamestate = P1SELECTCOLOUR2;
                            set_cam(CAMERA_FULLTABLE);
                        }
                    }

                    #endregion

                    #region standardModeChooseBalls1Pick

                    if (gamestate == P1SELECTCOLOUR2)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 1;
                            // Left gives player 1 RED and right gives player 1 YELLOW, with the
                            // opponent taking the other. No delay is set, so holding a direction
                            // re-applies the same choice each tick, and A or Q confirms into P1AIM
                            // with a 50-tick delay.
                            if (gamePad1State.DPad.Left == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                p1reqcolour1 = RED;
                                p1reqcolour2 = RED;
                                p2reqcolour1 = YELLOW;
                                p2reqcolour2 = YELLOW;
                            }
                            if (gamePad1State.DPad.Right == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                p1reqcolour1 = YELLOW;
                                p1reqcolour2 = YELLOW;
                                p2reqcolour1 = RED;
                                p2reqcolour2 = RED;
                            }

                            if (gamePad1State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q) == true)
                            {
                                gamestate = P1AIM;
                                popupmsgTimeout = 10;
                                inputdelay = 50;
                                set_cam(CAMERA_AIM);
                            }
                        }
                    }

                    #endregion

                    #region standardModeChooseBalls2
                    //STATE 9
                    if (gamestate == P2SELECTCOLOUR)
                    {
                        // Reached after player 2 or the computer pots both colours on an open
                        // table. The default split, player 1 RED and player 2 YELLOW, is set
                        // first.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 2;
                            p1reqcolour1 = RED;
                            p1reqcolour2 = RED;
                            p2reqcolour1 = YELLOW;
                            p2reqcolour2 = YELLOW;

                            // A human player 2 is asked to choose. The computer is not: it keeps
                            // YELLOW and starts its search after a 50-tick delay.
                            if (players == 2)
                            {
                                popupMsg("Choose ball", 999);
                                gamestate = P2SELECTCOLOUR2;
                                set_cam(CAMERA_FULLTABLE);
                            }
                            else
                            {
                                gamestate = CPUAIM;
                                inputdelay = 50;
                                set_cam(CAMERA_FULLTABLE);
                            }
                        }
                    }

                    #endregion
                    #region standardModeChooseBalls2Pick
                    if (gamestate == P2SELECTCOLOUR2)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 2;
                            // Player 2 picks with pad 2, but the directions still name player 1's
                            // colour first, so left gives player 2 YELLOW and right gives player 2
                            // RED.
                            if (gamePad2State.DPad.Left == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                p1reqcolour1 = RED;
                                p1reqcolour2 = RED;
                                p2reqcolour1 = YELLOW;
                                p2reqcolour2 = YELLOW;
                            }
                            if (gamePad2State.DPad.Right == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                p1reqcolour1 = YELLOW;
                                p1reqcolour2 = YELLOW;
                                p2reqcolour1 = RED;
                                p2reqcolour2 = RED;
                            }

                            if (gamePad2State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q) == true)
                            {
                                // Confirming goes back to P2AIM, which for a human player sets the
                                // aim camera and moves on to P2AIM2.
                                gamestate = P2AIM;
                                popupmsgTimeout = 10;
                                inputdelay = 50;
                                set_cam(CAMERA_AIM);
                            }
                        }
                    }
                    #endregion


                    #region p1win
                    // Waits for the delay and for the popup raised at the end of the shot to run
                    // out, then announces the frame winner. It moves to NEXTFRAME, which in turn
                    // waits for this new popup before laying out the next frame.
                    if (gamestate == P1WIN)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (popupmsgTimeout <= 0)
                            {
                                popupMsg(p1name + " wins the game", 200);
                                gamestate = NEXTFRAME;
                            }
                        }
                    }
                    #endregion

                    #region p2win
                    // Same timing as P1WIN, announcing player 2.
                    if (gamestate == P2WIN)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (popupmsgTimeout <= 0)
                            {
                                popupMsg(p2name + " wins the game", 200);
                                gamestate = NEXTFRAME;
                            }
                        }
                    }

                    #endregion


                    #region timerNextFrame
                    // Lays out one timed turn once inputdelay and the previous popup have both run
                    // out. The colours are fixed, both foul flags cleared and the table re-racked;
                    // the scores are left alone.
                    if (gamestate == TIMERNEXTFRAME)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (popupmsgTimeout <= 0)
                            {
                                p1foul = false;
                                p2foul = false;
                                p1reqcolour1 = YELLOW;
                                p1reqcolour2 = YELLOW;
                                p2reqcolour1 = RED;
                                p2reqcolour2 = RED;
                                setupTable();
                                do
                                {
                                } while (cueballcollide());
                                ((Game1)Game).camera.verticalAngle = 1.57f;
                                cam_cueball();
                                set_cam(CAMERA_AIM);
                                popupMsg("Pot as many balls as you can", 200);
                                // clock is counted in ticks; at 60 updates a second, 12000 would
                                // be 200 seconds. The clock block only counts it while gametype is
                                // AGAINSTTHECLOCK and nothing has frozen the clock for the tick.
                                clock = 12000;

                                // playerbreak chooses whose set-white state starts the turn. It is
                                // 1 for the first turn, set by TIMERGAMESTART2, and 2 for player
                                // 2's turn, set by TIMERTIMEUP.
                                if (playerbreak == 1)
                                {
                                    breakshot = true;
                                    gamestate = TIMERP1SETWHITE;
                                }
                                else
                                {
                                    gamestate = TIMERP2SETWHITE;
                                    breakshot = true;
                                }
                            }
                        }
                    }
                    #endregion


                    #region standardNextFrame
                    if (gamestate == NEXTFRAME)
                    {
                        // These per-frame counters and hideframes are reset on every tick spent
                        // waiting here, not just once. hideframes is set again only when the match
                        // is found to be over.
                        pktcount = 0;
                        p1potted = 0;
                        p2potted = 0;
                        hideframes = false;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (popupmsgTimeout <= 0)
                            {
                                p1foul = false;
                                p2foul = false;
                                // Match-over tests. Example with frames 5: frames / 2 is 2 by
                                // integer division, so the match ends when either player reaches 3
                                // or when the scores add up to 5. With frames 1, the first frame
                                // won ends it.
                                if ((p1score + p2score) == frames)
                                {
                                    gamestate = STDGAMEOVER;
                                    hideframes = true;
                                }

                                if (p1score > (frames / 2))
                                {
                                    gamestate = STDGAMEOVER;
                                    hideframes = true;
                                }
                                if (p2score > (frames / 2))
                                {
                                    gamestate = STDGAMEOVER;
                                    hideframes = true;
                                }
                                if (gamestate != STDGAMEOVER)
                                {
                                    // A pair of RED and YELLOW marks the new frame's table as open for
                                    // both players.
                                    p1reqcolour1 = RED;
                                    p1reqcolour2 = YELLOW;
                                    p2reqcolour1 = RED;
                                    p2reqcolour2 = YELLOW;
                                    // The table is re-racked for the new frame.
                                    setupTable();
                                    // gameNumber is the frame about to start; after a score of 2–1
                                    // it is 4.
                                    int gameNumber = p1score + p2score + 1;
                                    do
                                    {
                                    } while (cueballcollide());
                                    ((Game1)Game).camera.verticalAngle = 1.57f;
                                    cam_cueball();
                                    set_cam(CAMERA_AIM);
                                    popupMsg("Game " + gameNumber, 200);

                                    // The breaker alternates every frame. STDGAMESTART seeded
                                    // playerbreak with 1 or 2, so the first flip decides who
                                    // breaks the first frame.
                                    if (playerbreak == 1)
                                    {
                                        playerbreak = 2;
                                    }
                                    else
                                    {
                                        playerbreak = 1;
                                    }
                                    // Both branches set breakshot, which the computer's search
                                    // reads to pick its break routine, and route to a break state
                                    // that announces the breaker.
                                    if (playerbreak == 1)
                                    {
                                        breakshot = true;
                                        gamestate = P1BREAK;
                                    }
                                    else
                                    {
                                        gamestate = P2BREAK;
                                        breakshot = true;
                                    }
                                }
                            }
                        }
                    }
                    #endregion



                    #region standardGameOver
                    // Announces the match winner once and moves on in the same tick. frames is set
                    // to 1 by each menu choice and changed only in steps of 2, so it stays odd,
                    // and neither end test in NEXTFRAME can be met with equal scores.
                    if (gamestate == STDGAMEOVER)
                    {
                        if (p1score > p2score)
                        {
                            popupMsg(p1name + " wins the match", 200);
                        }
                        if (p2score > p1score)
                        {
                            popupMsg(p2name + " wins the match", 200);
                        }
                        gamestate = STDGAMEOVER2;
                    }
                    if (gamestate == STDGAMEOVER2)
                    {
                        // Waits for the match popup to run out, then goes back to the menu through
                        // BACKTOMAINMENU, which runs further down in this same tick.
                        if (popupmsgTimeout <= 0)
                        {
                            gamestate = BACKTOMAINMENU;
                        }
                    }

                    #endregion


                    #region breaks
                    // Announces the breaker once both the delay and the "Game N" popup have run
                    // out, then gives that player ball in hand through P1SETWHITE.
                    if (gamestate == P1BREAK)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (popupmsgTimeout <= 0)
                            {
                                popupMsg(p1name + " to break", 200);
                                gamestate = P1SETWHITE;//p1white
                            }
                        }
                    }

                    // Same as P1BREAK for player 2. In one-player games P2SETWHITE then passes
                    // straight to the computer's search.
                    if (gamestate == P2BREAK)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (popupmsgTimeout <= 0)
                            {
                                popupMsg(p2name + " to break", 200);
                                gamestate = P2SETWHITE;//p2white
                            }
                        }

                    }





                    #endregion

                    #region standardModeCPUShoot


                    //STATE 3
                    if (gamestate == CPUSHOOT)
                    {
                        // The computer's shot is struck at the fixed power of 6 along the
                        // direction the camera was left in by the search. CPUAIM2 sets a 50-tick
                        // delay before this state, and CPUAIMSAFETY sets 10.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 2;
                            Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                            balls[0].xvel = 0 - dirfacevect.X * 6;
                            balls[0].yvel = 0 - dirfacevect.Y * 6;
                            // The target list is cleared and the cue sound played before handing
                            // over to P2BIM, which judges the computer's shot with player 2's
                            // rules.
                            target.Clear();
                            ballCue.Play();
                            gamestate = P2BIM;
                        }
                    }

                    #endregion
                    #region standardModeP2Aim
                    // A bridge into player 2's timed aiming: after the delay it sets up the aim
                    // camera on the cue ball and moves to TIMERP2AIM2.
                    if (gamestate == TIMERP2AIM)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 2;
                            cam_cueball();
                            set_cam(CAMERA_AIM);
                            gamestate = TIMERP2AIM2;
                        }
                    }


                    //STATE 2
                    if (gamestate == P2AIM)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 2;

                            // P2AIM is the hand-over point for player 2. With one player it starts
                            // the computer's search at CPUAIM after 100 ticks on the full-table
                            // camera. With two it sets the aim camera, raises the join prompt if
                            // needed, and moves on to P2AIM2.
                            if (players == 1)
                            {
                                gamestate = CPUAIM;
                                inputdelay = 100;
                                set_cam(CAMERA_FULLTABLE);
                            }
                            else
                            {
                                cam_cueball();
                                set_cam(CAMERA_AIM);
                                if (player2loggedin == false)
                                {
                                    popupMsg("player 2 press start", 999);
                                }
                                gamestate = P2AIM2;
                            }
                        }
                    }
                    #endregion

                    #region standardModeCPU1

                    // Resets the search angle to -3 and applies it to the camera. CPUAIM2's block
                    // further down runs in this same tick and sweeps upward from there.
                    if (gamestate == CPUAIM)
                    {
                        tangle = -3;
                        ((Game1)Game).camera.VerticalAngle = tangle;
                        gamestate = CPUAIM2;
                    }


                    #endregion
                    #region standardModeCPU2


                    // The computer tries one angle per tick. When the aim does not land on one of
                    // its colours, the angle steps by 0.01, so a full pass from -3 to 3.1 takes
                    // about 610 ticks. When it does land, the shot is trial-run before any
                    // decision is made.
                    if (gamestate == CPUAIM2)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            // While a popup is showing, the computer only prepares its shot. On a
                            // break, the cue ball is dropped at a random spot exactly once, when
                            // the popup timer equals `popupmsgmaxtime − 10`. The angle is
                            // held at 1.2 until the popup ends.
                            if (popupmsgTimeout > 0)
                            {
                                set_cam(CAMERA_FULLTABLE);
                                if (breakshot == true)
                                {
                                    if (popupmsgTimeout == (popupmsgmaxtime - 10))
                                    {
                                        balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next(-20, 20), -1.2f));
                                    }
                                    ((Game1)Game).camera.verticalAngle = 1.2f;
                                    tangle = 1.2f;
                                    // While the popup shows, the updateCPUTarget() result is not
                                    // used; the call is made only for whatever work it does.
                                    updateCPUTarget();
                                }
                            }
                            else
                            {
                                currentPlayer = 2;
                                // Each attempt clears the first-hit marker, the foul flag and the
                                // pocket markers, so the trial and the real shot start from clean
                                // markers.
                                firstballhit = NONE;
                                p2foul = false;
                                clearPocketed();
                                pocketedcount = 0;
                                // The saved positions go into 16-slot arrays, so the snapshot
                                // loops need balls.Count to be at most 16.
                                float[] ballposxt;
                                float[] ballposyt;
                                ballposxt = new float[16];
                                ballposyt = new float[16];
                                ballposxt[0] = 0;
                                ballposyt[0] = 0;
                                int i;
                                int colourBallsLeft = 0;
                                int count = 0;
                                // The horizontal angle and zoom are set to the same values on
                                // every attempt tick, so from one attempt to the next this block
                                // changes only tangle.
                                movePocketedBallsOffTable();
                                ((Game1)Game).camera.horizontalAngle = 1.575f;
                                ((Game1)Game).camera.zoom = 400;
                                //cue hit turmoil
                                i = 0;
                                // Counts unpocketed balls whose colour equals p2reqcolour1. On an
                                // open table that is RED, and once the computer is assigned a
                                // colour it is that colour.
                                while (i < balls.Count)
                                {
                                    if (balls[i].colour == p2reqcolour1 && balls[i].pocketed == false)
                                    {
                                        colourBallsLeft += 1;
                                    }

                                    i += 1;
                                }
                                // When no unpocketed ball of the computer's colour remains, both
                                // required colours become BLACK. That puts the computer on the black,
                                // and the shot-end rules treat BLACK as "black is legal".
                                if (colourBallsLeft == 0)
                                {

                                    p2reqcolour1 = BLACK;
                                    p2reqcolour2 = BLACK;
                                }

                                if (tangle < 3.1f)
                                {
                                    i = 0;
                                    while (i < balls.Count)
                                    {
                                        // Only X and Y are saved; the restore loop puts every ball
                                        // back at the fixed table height of -1.2.
                                        ballposxt[i] = (balls[i].getPosition().X);
                                        ballposyt[i] = (balls[i].getPosition().Y);
                                        i += 1;
                                    }
                                    cam_cueball();
                                    // updateCPUTarget() is called once for each side of the test.
                                    // On a match the angle creeps by only 0.001 per tick, so the
                                    // search moves slowly across a window where the aim is on a
                                    // colour and trial-runs each small step within it.
                                    if (updateCPUTarget() == p2reqcolour1 || updateCPUTarget() == p2reqcolour2)
                                    {
                                        tangle += 0.001f;
                                        ((Game1)Game).camera.VerticalAngle = tangle;
                                        // The trial uses power 6, the same power CPUSHOOT strikes
                                        // with.
                                        Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                                        balls[0].xvel = 0 - dirfacevect.X * 6;
                                        balls[0].yvel = 0 - dirfacevect.Y * 6;

                                        pocketedcount = 0;
                                        count = 0;
                                        i = 0;
                                        while (i < balls.Count)
                                        {
                                            // tpocketed is the trial's own pocket marker. It is
                                            // cleared before each run, so the trial's results stay
                                            // apart from the real pocketed flags.
                                            balls[i].tpocketed = false;
                                            i += 1;
                                        }
                                        //exe path
                                        do
                                        {
                                            count += 1;
                                            moveTBalls();
                                        } while (count < 80);
                                        // Every ball is put back at its saved position with zero
                                        // velocity, so after the trial the balls stand as they did
                                        // before it. The trial's outcome survives only in
                                        // pocketedcount, pocketedcolour and the tpocketed flags.
                                        i = 0;
                                        while (i < balls.Count)
                                        {
                                            balls[i].setPosition(new Vector3(ballposxt[i], ballposyt[i], -1.2f));
                                            balls[i].xvel = 0;
                                            balls[i].yvel = 0;
                                            i += 1;
                                        }


                                        // A trial counts as a pot only if exactly one ball
                                        // dropped, the cue ball stayed up, and that ball was one
                                        // of the computer's colours. Example: a trial that sinks
                                        // one yellow with the computer on YELLOW is accepted,
                                        // while one that sinks a yellow and a red is not.
                                        if (pocketedcount == 1 && balls[0].tpocketed == false)
                                        {

                                            if (pocketedcolour == p2reqcolour1 || pocketedcolour == p2reqcolour2)
                                            {
                                                inputdelay = 50;
                                                gamestate = CPUSHOOT;
                                            }
                                        }
                                        // On a break shot, a simulated shot that keeps the cue
                                        // ball up is also taken whenever
                                        // `updateCPUTargetReturnBall` reports 1. A random offset
                                        // of 0.01 to 0.09 radians is added so
                                        // breaks vary.
                                        if (breakshot == true)
                                        {
                                            if (balls[0].tpocketed == false)
                                            {
                                                if (updateCPUTargetReturnBall() == 1)
                                                {
                                                    tangle += ((Game1)Game).rnd.Next(1, 10) * 0.01f;
                                                    ((Game1)Game).camera.VerticalAngle = tangle;
                                                    inputdelay = 50;
                                                    gamestate = CPUSHOOT;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // When the aim is not on one of its colours, the search
                                        // moves on by 0.01 and tries again next tick.
                                        tangle += 0.01f;
                                        ((Game1)Game).camera.VerticalAngle = tangle;
                                    }
                                }
                                else
                                {
                                    // If the sweep passes 3.1 without finding a pot, the computer
                                    // moves to CPUAIMSAFETY, which sweeps again from -3.1 looking for a
                                    // safe shot.
                                    tangle = -3.1f;
                                    gamestate = CPUAIMSAFETY;
                                }
                            }
                        }
                        // The target list is cleared at the end of every tick in this state,
                        // whatever the search did.
                        target.Clear();
                    }


                    #endregion

                    #region standardModeCPUSafety

                    //STATE 5
                    if (gamestate == CPUAIMSAFETY)
                    {
                        // Sweeps angles per tick like CPUAIM2 and still trial-runs only angles
                        // whose aim lands on one of the computer's colours, so any shot it accepts
                        // is aimed at its own ball. tangle carries on from the -3.1 that CPUAIM2
                        // left.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 2;
                            pocketedcount = 0;
                            clearPocketed();
                            firstballhit = NONE;
                            int count = 0;
                            float[] ballposxt;
                            float[] ballposyt;
                            ballposxt = new float[16];
                            ballposyt = new float[16];
                            ballposxt[0] = 0;
                            ballposyt[0] = 0;
                            movePocketedBallsOffTable();
                            if (tangle < 3.1f)
                            {
                                int i = 0;
                                while (i < balls.Count)
                                {
                                    ballposxt[i] = (balls[i].getPosition().X);
                                    ballposyt[i] = (balls[i].getPosition().Y);
                                    i += 1;
                                }
                                cam_cueball();



                                // As in CPUAIM2, an on-colour aim nudges the angle by 0.001 and
                                // strikes a 6-power trial shot; off-colour angles step by 0.01.
                                if (updateCPUTarget() == p2reqcolour1 || updateCPUTarget() == p2reqcolour2)
                                {
                                    tangle += 0.001f;
                                    ((Game1)Game).camera.VerticalAngle = tangle;
                                    Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                                    balls[0].xvel = 0 - dirfacevect.X * 6;
                                    balls[0].yvel = 0 - dirfacevect.Y * 6;


                                    pocketedcount = 0;
                                    count = 0;
                                    i = 0;
                                    while (i < balls.Count)
                                    {
                                        balls[i].tpocketed = false;
                                        i += 1;
                                    }
                                    //exe path
                                    do
                                    {
                                        // This trial runs 100 simulation steps inside the tick, 20
                                        // more than the potting search.
                                        count += 1;
                                        moveTBalls();
                                    } while (count < 100);
                                    i = 0;
                                    while (i < balls.Count)
                                    {
                                        balls[i].setPosition(new Vector3(ballposxt[i], ballposyt[i], -1.2f));
                                        balls[i].xvel = 0;
                                        balls[i].yvel = 0;
                                        i += 1;
                                    }
                                    // CPUAIMSAFETY accepts the first angle whose simulation pockets
                                    // nothing and keeps the cue ball on the table. This simulation
                                    // runs for 100 steps instead of 80.
                                    if (pocketedcount == 0 && balls[0].tpocketed == false)
                                    {
                                        // A shot is taken after only 10 ticks here, against 50
                                        // after a potting shot is found.
                                        inputdelay = 10;
                                        gamestate = CPUSHOOT;
                                    }
                                }
                                else
                                {
                                    tangle += 0.01f;
                                    ((Game1)Game).camera.VerticalAngle = tangle;
                                }
                            }
                            else
                            {
                                // When no angle up to 3.1 passes, the sweep ends in CPUSNOOKERED.
                                gamestate = CPUSNOOKERED;
                            }
                        }
                        target.Clear();
                    }
                    #endregion

                    #region demoMode

                    //DEMOMODE2
                    if (demogamestate == DEMOBIM)
                    {
                        // demogamestate is separate from gamestate, so the demo blocks run on any
                        // screen until STDGAMESTART or TIMERGAMESTART2 sets it to DEMOOFF. This
                        // state plays out a demo shot like P1BIM, but its only rules are
                        // re-spotting a pocketed white and re-racking after the black.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                            if (inputdelay == 10)
                            {
                                force_cam(CAMERA_FULLTABLE);
                            }
                        }
                        currentPlayer = 2;
                        gameStatusMsg = "";
                        moveBalls();

                        #region checkForEndOfShot
                        if (areBallsMoving() == false)
                        {
                            // END OF SHOT!
                            if (whitePocketed == true)
                            {


                                // A pocketed white goes back at X 60 with a random whole-number Y,
                                // redrawn until it touches no ball, as in the set-white states.
                                do
                                {
                                    balls[0].pocketed = false;
                                    balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                                } while (cueballcollide());

                            }

                            if (blackPocketed == true)
                            {
                                // Any black pocketed in the demo simply re-racks the table.
                                setupTable();
                            }


                            // DEMOCPUAIM's block sits further down, so the next search starts in
                            // this same tick.
                            demogamestate = DEMOCPUAIM;
                        }
                        #endregion

                    }


                    //DEMOMODE STATE 3
                    if (demogamestate == DEMOCPUSHOOT)
                    {
                        // The delay here is counted down but does not hold the shot back: the cue
                        // ball is struck at power 6 in the first tick, and DEMOBIM, which sits
                        // further up, takes over on the next tick. No cue sound is played for demo
                        // shots.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        currentPlayer = 2;
                        Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                        balls[0].xvel = 0 - dirfacevect.X * 6;
                        balls[0].yvel = 0 - dirfacevect.Y * 6;
                        target.Clear();

                        demogamestate = DEMOBIM;
                    }

                    //DEMOMODE1
                    if (demogamestate == DEMOCPUAIM)
                    {
                        // Each tick resets the aim camera and gives the computer both RED and
                        // YELLOW as legal colours, so in the demo either colour counts as its own.
                        set_cam(CAMERA_AIM);
                        cam_cueball();
                        p2reqcolour1 = RED;
                        p2reqcolour2 = YELLOW;
                        // inputdelay is counted down here, but nothing in this state waits for it.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }

                        // While a popup shows, the demo only prepares a break the same way CPUAIM2
                        // does: the camera goes to the full table and, on a break, the angle is
                        // held at 1.2.
                        if (popupmsgTimeout > 0)
                        {
                            set_cam(CAMERA_FULLTABLE);
                            if (breakshot == true)
                            {
                                if (popupmsgTimeout == (popupmsgmaxtime - 10))
                                {
                                    balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next(-20, 20), -1.2f));
                                }
                                ((Game1)Game).camera.verticalAngle = 1.2f;
                                tangle = 1.2f;
                                updateCPUTarget();
                            }

                        }
                        else
                        {
                            // Past the popup, each tick tries one angle with the same 0.01 sweep,
                            // 0.001 creep and 80-step trial as CPUAIM2.
                            currentPlayer = 2;
                            firstballhit = NONE;
                            p2foul = false;
                            clearPocketed();
                            pocketedcount = 0;
                            float[] ballposxt;
                            float[] ballposyt;
                            ballposxt = new float[16];
                            ballposyt = new float[16];
                            ballposxt[0] = 0;
                            ballposyt[0] = 0;
                            int i;
                            int colourBallsLeft = 0;
                            int count = 0;
                            movePocketedBallsOffTable();
                            ((Game1)Game).camera.horizontalAngle = 1.575f;
                            ((Game1)Game).camera.zoom = 400;
                            //cue hit turmoil
                            i = 0;
                            while (i < balls.Count)
                            {
                                if (balls[i].colour == p2reqcolour1 && balls[i].pocketed == false)
                                {
                                    colourBallsLeft += 1;
                                }

                                i += 1;
                            }
                            // In the demo, once no RED balls remain, the table is reset
                            // instead of going on the black.
                            if (colourBallsLeft == 0)
                            {
                                setupTable();
                            }

                            if (tangle < 3.1f)
                            {
                                i = 0;
                                while (i < balls.Count)
                                {
                                    ballposxt[i] = (balls[i].getPosition().X);
                                    ballposyt[i] = (balls[i].getPosition().Y);
                                    i += 1;
                                }
                                cam_cueball();
                                // The demo's colour pair is RED and YELLOW, so this test passes
                                // whenever the aim lands on either colour.
                                if (updateCPUTarget() == p2reqcolour1 || updateCPUTarget() == p2reqcolour2)
                                {
                                    tangle += 0.001f;
                                    ((Game1)Game).camera.VerticalAngle = tangle;
                                    Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                                    balls[0].xvel = 0 - dirfacevect.X * 6;
                                    balls[0].yvel = 0 - dirfacevect.Y * 6;
                                    // pot viability
                                    // fake all the balls positions.
                                    // run and check against pottability.

                                    pocketedcount = 0;
                                    count = 0;
                                    i = 0;
                                    while (i < balls.Count)
                                    {
                                        balls[i].tpocketed = false;
                                        i += 1;
                                    }
                                    //exe path
                                    do
                                    {
                                        // Unlike the match search, this trial also stops early
                                        // when pad 1's X, A, d-pad up or d-pad down is down, so
                                        // input during the demo can cut a trial short before its
                                        // 80 steps.
                                        count += 1;
                                        moveTBalls();
                                        if (count >= 80)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            if (gamePad1State.Buttons.X == ButtonState.Pressed)
                                            {
                                                break;
                                            }
                                            if (gamePad1State.Buttons.A == ButtonState.Pressed)
                                            {
                                                break;
                                            }
                                            if (gamePad1State.DPad.Up == ButtonState.Pressed)
                                            {
                                                break;
                                            }
                                            if (gamePad1State.DPad.Down == ButtonState.Pressed)
                                            {
                                                break;
                                            }
                                        }



                                    } while (true);
                                    // Positions are restored exactly as in CPUAIM2, so a trial cut
                                    // short still leaves the balls where they were.
                                    i = 0;
                                    while (i < balls.Count)
                                    {
                                        balls[i].setPosition(new Vector3(ballposxt[i], ballposyt[i], -1.2f));
                                        balls[i].xvel = 0;
                                        balls[i].yvel = 0;
                                        i += 1;
                                    }
                                    // Same acceptance rule as CPUAIM2, with a 10-tick delay before
                                    // DEMOCPUSHOOT.
                                    if (pocketedcount == 1 && balls[0].tpocketed == false)
                                    {
                                        if (pocketedcolour == p2reqcolour1 || pocketedcolour == p2reqcolour2)
                                        {
                                            inputdelay = 10;
                                            demogamestate = DEMOCPUSHOOT;
                                        }
                                    }
                                    // The break routine matches CPUAIM2's, including the random
                                    // 0.01–0.09 offset added to the angle.
                                    if (breakshot == true)
                                    {
                                        if (balls[0].tpocketed == false)
                                        {
                                            if (updateCPUTargetReturnBall() == 1)
                                            {
                                                tangle += ((Game1)Game).rnd.Next(1, 10) * 0.01f;
                                                ((Game1)Game).camera.VerticalAngle = tangle;
                                                inputdelay = 10;
                                                demogamestate = DEMOCPUSHOOT;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    tangle += 0.01f;
                                    ((Game1)Game).camera.VerticalAngle = tangle;
                                }
                            }
                            else
                            {
                                // Past 3.1 the demo switches to its own sweep for a shot that pots
                                // nothing, starting from -3.1.
                                tangle = -3.1f;
                                demogamestate = DEMOCPUAIMSAFETY;
                            }
                        }
                    }

                    //DEMOMODE4
                    if (demogamestate == DEMOCPUAIMSAFETY)
                    {
                        // Works like CPUAIMSAFETY with a 100-step trial, but the delay is not
                        // waited on, and if the sweep passes 3.1 the demo shoots anyway at
                        // whatever angle is set instead of stopping.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        currentPlayer = 2;
                        pocketedcount = 0;
                        clearPocketed();
                        firstballhit = NONE;
                        int count = 0;
                        float[] ballposxt;
                        float[] ballposyt;
                        ballposxt = new float[16];
                        ballposyt = new float[16];
                        ballposxt[0] = 0;
                        ballposyt[0] = 0;
                        movePocketedBallsOffTable();
                        if (tangle < 3.1f)
                        {
                            int i = 0;
                            while (i < balls.Count)
                            {
                                ballposxt[i] = (balls[i].getPosition().X);
                                ballposyt[i] = (balls[i].getPosition().Y);
                                i += 1;
                            }
                            cam_cueball();



                            if (updateCPUTarget() == p2reqcolour1 || updateCPUTarget() == p2reqcolour2)
                            {
                                tangle += 0.001f;
                                ((Game1)Game).camera.VerticalAngle = tangle;
                                Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                                balls[0].xvel = 0 - dirfacevect.X * 6;
                                balls[0].yvel = 0 - dirfacevect.Y * 6;


                                pocketedcount = 0;
                                count = 0;
                                i = 0;
                                while (i < balls.Count)
                                {
                                    balls[i].tpocketed = false;
                                    i += 1;
                                }

                                do
                                {
                                    count += 1;
                                    moveTBalls();

                                } while (count < 100);
                                i = 0;
                                while (i < balls.Count)
                                {
                                    balls[i].setPosition(new Vector3(ballposxt[i], ballposyt[i], -1.2f));
                                    balls[i].xvel = 0;
                                    balls[i].yvel = 0;
                                    i += 1;
                                }
                                if (pocketedcount == 0 && balls[0].tpocketed == false)
                                {
                                    inputdelay = 10;
                                    demogamestate = DEMOCPUSHOOT;
                                }
                            }
                            else
                            {
                                tangle += 0.01f;
                                ((Game1)Game).camera.VerticalAngle = tangle;
                            }
                        }
                        else
                        {
                            // Once the sweep is used up, the demo shoots at the current angle
                            // rather than waiting.
                            demogamestate = DEMOCPUSHOOT;
                        }
                    }
                    #endregion

                    #region standardModeRun2
                    //STATE 4
                    //BALLS MOVING
                    if (gamestate == P2BIM)
                    {
                        // Player 2's balls-moving state, used both for a human player 2 and for
                        // the computer. Delay, camera switch and end-of-shot timing match P1BIM.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                            if (inputdelay == 10)
                            {
                                force_cam(CAMERA_FULLTABLE);
                            }
                        }
                        currentPlayer = 2;
                        gameStatusMsg = "";
                        moveBalls();
                        // The keyboard camera controls work only in two-player games, so the
                        // computer's shot cannot be steered from the keyboard.
                        if (players == 2)
                        {
                            if (Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + 0.5f;
                            }
                            if (Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom - 0.5f;
                            }
                            if (Keyboard.GetState().IsKeyDown(Keys.O))
                            {
                                ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle + 0.01f;
                            }
                            if (Keyboard.GetState().IsKeyDown(Keys.K))
                            {
                                ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle - 0.01f;
                            }
                            if (Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle - 0.01f;
                            }
                            if (Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + 0.01f;
                            }
                        }


                        #region checkForEndOfShot
                        // End-of-shot rules for player 2 mirror player 1's. Turns pass to P1AIM
                        // or P2AIM, and ball in hand after an in-off goes to player 1 through
                        // P1SETWHITE.
                        if (areBallsMoving() == false)
                        {
                            // END OF SHOT!
                            if (firstballhit == NONE)
                            {
                                // A miss by player 2 hands the table to player 1 and sets the aim
                                // camera straight away.
                                popupMsg("Miss", 200);
                                p2foul = true;
                                gamestate = P1AIM;
                                set_cam(CAMERA_AIM);
                                ((Game1)Game).camera.zoom = 100;
                            }
                            else
                            {
                                // The first-contact fouls mirror player 1's on player 2's colour
                                // pair: the black first is a foul unless player 2 is on it, and
                                // with a colour assigned any other first contact is a foul.
                                if (p2reqcolour1 != BLACK)
                                {
                                    if (firstballhit == BLACK)
                                    {
                                        p2foul = true;
                                        popupMsg("FOUL. Black hit first", 200);
                                    }
                                }

                                if (p2reqcolour1 == p2reqcolour2)
                                {
                                    if (firstballhit != p2reqcolour1)
                                    {
                                        p2foul = true;
                                        popupMsg("FOUL. Wrong ball hit", 200);
                                    }
                                }
                            }



                            #region pottedBalls
                            // Nothing went down. If player 1 fouled on the previous visit, player
                            // 2 shoots again through P2AIM, which sends the computer back to its
                            // search in one-player games; otherwise the table passes to player 1.
                            if (whitePocketed == false && blackPocketed == false && redPocketed == false && yellowPocketed == false)
                            {
                                if (p1foul == true)
                                {
                                    p1foul = false;
                                    gamestate = P2AIM;//player2
                                }
                                else
                                {
                                    gamestate = P1AIM;
                                    cam_cueball();
                                    ((Game1)Game).camera.zoom = 100;
                                    set_cam(CAMERA_AIM);
                                }
                            }
                            else if (whitePocketed == true)
                            {
                                // The white and the black together give player 1 the frame.
                                if (blackPocketed == true)
                                {
                                    p2foul = false;
                                    gameStatusMsg = "P1 WIN";
                                    popupMsg("Black pocketed!", 200);

                                    p1score++;
                                    gamestate = P1WIN;
                                }
                                else
                                {
                                    p2foul = true;
                                    popupMsg("FOUL. White ball pocketed", 200);
                                    // After an in-off the white is re-spotted here, and P1SETWHITE
                                    // re-spots it again once its delay ends, giving player 1 ball
                                    // in hand. The foul block at the end leaves that state in
                                    // place.
                                    balls[0].pocketed = false;
                                    do
                                    {
                                    balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                                    } while (cueballcollide());
                                    gamestate = P1SETWHITE;
                                }


                            }
                            else if (blackPocketed == true)
                            {

                                // The black without the white: if player 2 was not on the black,
                                // player 1 takes the frame. On the black, a colour potted with it
                                // also loses, and a clean black wins.
                                if (p2reqcolour1 != BLACK)
                                {
                                    p2foul = false;
                                    gameStatusMsg = "P1 WIN";
                                    popupMsg("Black pocketed!", 200);
                                    p1score++;
                                    gamestate = P1WIN;
                                }
                                else
                                {
                                    if (whitePocketed == true || redPocketed == true || yellowPocketed == true)
                                    {
                                        p2foul = false;
                                        gameStatusMsg = "P1 WIN";
                                        popupMsg("Foul on black!", 200);
                                        p1score++;
                                        gamestate = P1WIN;
                                    }
                                    else
                                    {
                                        p2foul = false;
                                        gameStatusMsg = "P2 WIN";
                                        p2score++;
                                        gamestate = P2WIN;
                                    }

                                }

                            }
                            else if (redPocketed == true && yellowPocketed == true)
                            {
                                // Both colours on an assigned table: this foul sets P2AIM, and the
                                // p2foul block at the end then turns it into P1AIM.
                                if (p2reqcolour1 == p2reqcolour2)
                                {
                                    //choice was expected but fail to respond.
                                    p2foul = true;
                                    popupMsg("FOUL. Wrong ball pocketed", 200);
                                    gamestate = P2AIM;
                                    ((Game1)Game).camera.zoom = 100;
                                }
                                else
                                {
                                    // On an open table both colours going down leads to
                                    // P2SELECTCOLOUR, where the computer keeps YELLOW and a human
                                    // chooses.
                                    gamestate = P2SELECTCOLOUR;
                                }
                            }
                            else
                            {
                                if (redPocketed == true)
                                {
                                    // Open table: a red assigns RED to player 2 and YELLOW to
                                    // player 1, and player 2 plays on through P2AIM, which sets
                                    // the camera or restarts the computer's search.
                                    if (p2reqcolour1 != p2reqcolour2)
                                    {
                                        p2reqcolour1 = RED;
                                        p2reqcolour2 = RED;
                                        p1reqcolour1 = YELLOW;
                                        p1reqcolour2 = YELLOW;
                                        gamestate = P2AIM;
                                        ((Game1)Game).camera.zoom = 100;
                                    }
                                    else
                                    {
                                        if (p2reqcolour1 == RED)
                                        {
                                            gamestate = P2AIM;
                                            ((Game1)Game).camera.zoom = 100;
                                        }
                                        else
                                        {
                                            p2foul = true;
                                            popupMsg("FOUL. Wrong ball pocketed", 200);
                                            gamestate = P1AIM;
                                            cam_cueball();
                                            ((Game1)Game).camera.zoom = 100;
                                            set_cam(CAMERA_AIM);
                                        }
                                    }

                                }
                                // Yellow mirrors red for player 2. The both-colours case was
                                // handled earlier in the chain, so only one of the two blocks
                                // acts.
                                if (yellowPocketed == true)
                                {
                                    if (p2reqcolour1 != p2reqcolour2)
                                    {
                                        p2reqcolour1 = YELLOW;
                                        p2reqcolour2 = YELLOW;
                                        p1reqcolour1 = RED;
                                        p1reqcolour2 = RED;
                                        gamestate = P2AIM;
                                        ((Game1)Game).camera.zoom = 100;
                                    }
                                    else
                                    {
                                        if (p2reqcolour1 == YELLOW)
                                        {
                                            //right
                                            gamestate = P2AIM;
                                            ((Game1)Game).camera.zoom = 100;
                                        }
                                        else
                                        {
                                            popupMsg("FOUL. Wrong ball pocketed", 200);
                                            p2foul = true;
                                            gamestate = P1AIM;
                                            cam_cueball();
                                            ((Game1)Game).camera.zoom = 100;
                                            set_cam(CAMERA_AIM);
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        #endregion



                        // A player 2 foul returns the turn to player 1 unless P1SETWHITE (ball in
                        // hand) is already set.
                        if (p2foul == true)
                        {
                            // Worked trace: the computer on YELLOW hits a red first but still pots
                            // a yellow. The yellow branch sets P2AIM, then this block sees p2foul
                            // and gives the table to player 1.
                            if (gamestate != P1SETWHITE)
                            {
                                gamestate = P1AIM;
                                cam_cueball();
                                ((Game1)Game).camera.zoom = 100;
                                set_cam(CAMERA_AIM);
                            }
                        }

                    }
                    #endregion

                    #region p2SetWhite


                    //STATE 7
                    if (gamestate == P2SETWHITE)
                    {
                        // With one player no placement step is offered. The computer's search
                        // starts from wherever the white was re-spotted, and CPUAIM's block runs
                        // further up on the next tick.
                        target.Clear();
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (players == 1)
                            {
                                gamestate = CPUAIM;
                            }
                            else
                            {

                                currentPlayer = 2;
                                set_cam(CAMERA_FULLTABLE);
                                // For a human player 2, the white is dropped at random exactly as
                                // for player 1, and the join prompt is raised if nobody has joined
                                // yet.
                                whitePocketed = false;
                                do
                                {
                                    balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                                } while (cueballcollide());




                                if (player2loggedin == false)
                                {
                                    popupMsg("player 2 press start", 999);
                                }

                                gamestate = P2SETWHITE2;
                            }

                        }


                    }
                    #endregion

                    #region p2SetWhite2

                    // Until player 2 joins, only the join poll runs and the white cannot be moved.
                    // After joining, steering matches player 1's set-white steering, read from pad
                    // 2.
                    if (gamestate == P2SETWHITE2)
                    {
                        //to player2 setwhite2
                        if (player2loggedin == false)
                        {
                            for (int index = 0; index < 4; index++)
                            {
                                GamePadState padState = GamePad.GetState((PlayerIndex)index);
                                if (padState.Buttons.Start == ButtonState.Pressed)
                                {
                                    player2 = (PlayerIndex)index;
                                    if (player2 == player1)
                                    {
                                        player2loggedin = false;
                                    }
                                    else
                                    {
                                        player2loggedin = true;
                                        popupmsgTimeout = 0;
                                        gamer2 = Gamer.SignedInGamers[player2];
                                        if (gamer2 != null)
                                        {
                                            p2name = gamer2.Gamertag;
                                        }
                                        else
                                        {
                                            Guide.ShowSignIn(1, false);
                                        }


                                    }
                                }
                                //broken because two player games receive unwanted input after frame finishes... so howzat can't be trapped for.
                                // so as not to brick two player games at the start of a frame, the keyboard has a check to stop / enable a 'ready wait'.
                                if (Keyboard.GetState().IsKeyDown(Keys.Z))
                                {
                                    // Keyboard Z counts as joining here too, without setting
                                    // player2 or gamer2.
                                    player2loggedin = true;
                                    popupmsgTimeout = 0;
                                }
                            }
                        }




                        else
                        {
                            currentPlayer = 2;
                            if (inputdelay > 0)
                            {
                                inputdelay--;
                            }
                            else
                            {
                                // Each step is 0.5, with the same floor of X 60, the table-edge
                                // limits and the take-back on overlap as player 1's steering.
                                if (gamePad2State.DPad.Up == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.Y > 0 || Keyboard.GetState().IsKeyDown(Keys.Up))
                                {
                                    if (balls[0].getPosition().X > 60)
                                    {
                                        balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                    }
                                    if (cueballcollide())
                                    {
                                        balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                    }
                                }
                                if (gamePad2State.DPad.Down == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.Y < 0 || Keyboard.GetState().IsKeyDown(Keys.Down))
                                {
                                    if (balls[0].getPosition().X < tableTopEdge)
                                    {
                                        balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                    }
                                    if (cueballcollide())
                                    {
                                        balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                    }
                                }
                                if (gamePad2State.DPad.Left == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.X < 0 || Keyboard.GetState().IsKeyDown(Keys.Left))
                                {
                                    if (balls[0].getPosition().Y > tableLeftEdge)
                                    {
                                        balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                    }
                                    if (cueballcollide())
                                    {
                                        balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                    }
                                }
                                if (gamePad2State.DPad.Right == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.X > 0 || Keyboard.GetState().IsKeyDown(Keys.Right))
                                {
                                    if (balls[0].getPosition().Y < tableRightEdge)
                                    {
                                        balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                    }
                                    if (cueballcollide())
                                    {
                                        balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                    }
                                }


                                if (gamePad2State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q) == true)
                                {
                                    ((Game1)Game).camera.zoom = 100;
                                    // Confirming goes to P2AIM, which sits further up, so the aim
                                    // camera and the move to P2AIM2 follow on the next tick after
                                    // the 50-tick delay.
                                    gamestate = P2AIM;
                                    cam_cueball();
                                    inputdelay = 50;
                                    set_cam(CAMERA_AIM);
                                }
                            }


                        }
                    }

                    #endregion

                    #region p1SetWhiteCopy


                    //STATE 6
                    // P1SETWHITE and P1SETWHITE2 run in the blocks of region p1SetWhite above;
                    // like 233 and 332, this copy and the next are kept out of play, so the cue
                    // ball in hand moves 0.5 a frame and the delay counts down once.
                    if (gamestate == 66)
                    {
                        target.Clear();
                        if (demomode == true)
                        {
                            gamestate = P2SETWHITE;
                        }
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            // Once its delay has drained, state 66 drops the white at random with
                            // the same X, Y range and overlap retry as P1SETWHITE, then moves to
                            // P1SETWHITE2.
                            currentPlayer = 1;
                            set_cam(CAMERA_FULLTABLE);
                            whitePocketed = false;
                            do
                            {
                                balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                            } while (cueballcollide());
                            gamestate = P1SETWHITE2;

                        }


                    }
                    #endregion

                    #region p1SetWhite2Copy


                    // State 1010 steers and confirms exactly like P1SETWHITE2, on pad 1 and the
                    // arrow keys.
                    if (gamestate == 1010)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 1;
                            if (gamePad1State.DPad.Up == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.Y > 0 || Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                if (balls[0].getPosition().X > 60)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad1State.DPad.Down == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.Y < 0 || Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                if (balls[0].getPosition().X < tableTopEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad1State.DPad.Left == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.X < 0 || Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                if (balls[0].getPosition().Y > tableLeftEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad1State.DPad.Right == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.X > 0 || Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                if (balls[0].getPosition().Y < tableRightEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                            }


                            if (gamePad1State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q) == true)
                            {
                                ((Game1)Game).camera.zoom = 100;
                                gamestate = P1AIM;//player1
                                cam_cueball();
                                inputdelay = 50;
                                set_cam(CAMERA_AIM);
                            }
                        }


                    }

                    #endregion

                    #region p2AimKeyboard

                    // State 332 aims for player 2 much like P2AIM2 but without onTheBlack. The
                    // shot fires as soon as Q is up with power stored, whatever pad 2's A is
                    // doing, and no cue sound is played.
                    if (gamestate == 332)
                    {
                        currentPlayer = 2;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (Keyboard.GetState().IsKeyDown(Keys.C))
                            {
                                next_cam();
                                inputdelay = 20;
                            }
                            gameStatusMsg = "Player 2 Aim";
                            firstballhit = NONE;
                            p2foul = false;
                            if (gamePad2State.DPad.Up == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + 0.5f;
                            }
                            if (gamePad2State.DPad.Down == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom - 0.5f;
                            }
                            if (Keyboard.GetState().IsKeyDown(Keys.O))
                            {
                                ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle + 0.01f;
                                updateTarget();
                            }
                            if (Keyboard.GetState().IsKeyDown(Keys.K))
                            {
                                ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle - 0.01f;
                                updateTarget();
                            }
                            if (gamePad2State.DPad.Left == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle - 0.005f;
                                updateTarget();
                            }
                            if (gamePad2State.DPad.Right == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + 0.005f;
                                updateTarget();
                            }
                            if (gamePad2State.ThumbSticks.Left.Y != 0)
                            {
                                ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + gamePad2State.ThumbSticks.Left.Y;
                            }
                            if (gamePad2State.ThumbSticks.Left.X != 0)
                            {
                                ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + gamePad2State.ThumbSticks.Left.X / 30;
                                updateTarget();
                            }


                            for (int i = 0; i < balls.Count; i++)
                            {
                                balls[i].xvel = 0;
                                balls[i].yvel = 0;
                            }

                            movePocketedBallsOffTable();
                            clearPocketed();
                            cam_cueball();
                            if (gamePad2State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q))
                            {
                                power = power + 0.1f;
                                if (power > 6)
                                {
                                    power = 6;
                                }
                            }

                            if (power > 0)
                            {
                                if (Keyboard.GetState().IsKeyUp(Keys.Q))
                                {
                                    Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                                    balls[0].xvel = 0 - dirfacevect.X * power;
                                    balls[0].yvel = 0 - dirfacevect.Y * power;
                                    power = 0;
                                    target.Clear();
                                    pocketedingo.Clear();
                                    inputdelay = 100;
                                    gamestate = P2BIM;
                                }
                            }
                        }
                    }

                    #endregion

                    #region timerSetWhite


                    //TIMERP2 START
                    if (gamestate == TIMERP2SETWHITE)
                    {
                        // Starts player 2's timed turn and is also where the turn comes back to
                        // after a pocketed white. The white is dropped at random, the join prompt
                        // is raised if needed, and steering happens in TIMERP2SETWHITE2.
                        target.Clear();
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {

                            currentPlayer = 2;
                            set_cam(CAMERA_FULLTABLE);
                            whitePocketed = false;
                            do
                            {
                                balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                            } while (cueballcollide());

                            if (player2loggedin == false)
                            {
                                popupMsg("player 2 press start", 999);
                            }

                            gamestate = TIMERP2SETWHITE2;

                        }


                    }

                    //TIMERP2 START2
                    if (gamestate == TIMERP2SETWHITE2)
                    {
                        // Unlike P2SETWHITE2, steering is read here even before player 2 joins;
                        // the join poll runs first in the same tick, and keyboard Z does not count
                        // as joining in this state.
                        currentPlayer = 2;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (player2loggedin == false)
                            {
                                for (int index = 0; index < 4; index++)
                                {
                                    GamePadState padState = GamePad.GetState((PlayerIndex)index);
                                    if (padState.Buttons.Start == ButtonState.Pressed)
                                    {
                                        player2 = (PlayerIndex)index;
                                        if (player2 == player1)
                                        {
                                            player2loggedin = false;
                                        }
                                        else
                                        {
                                            player2loggedin = true;
                                            popupmsgTimeout = 0;
                                            gamer2 = Gamer.SignedInGamers[player2];
                                            if (gamer2 != null)
                                            {
                                                p2name = gamer2.Gamertag;
                                            }
                                            else
                                            {
                                                Guide.ShowSignIn(1, false);
                                            }
                                        }
                                    }
                                }
                            }


                            if (gamePad2State.DPad.Up == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.Y > 0 || Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                if (balls[0].getPosition().X > 60)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad2State.DPad.Down == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.Y < 0 || Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                if (balls[0].getPosition().X < tableTopEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad2State.DPad.Left == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.X < 0 || Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                if (balls[0].getPosition().Y > tableLeftEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad2State.DPad.Right == ButtonState.Pressed || gamePad2State.ThumbSticks.Left.X > 0 || Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                if (balls[0].getPosition().Y < tableRightEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                            }


                            // Confirming goes to TIMERP2AIM, the bridge that sets the aim camera,
                            // rather than straight to aiming.
                            if (gamePad2State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q) == true)
                            {
                                ((Game1)Game).camera.zoom = 100;
                                gamestate = TIMERP2AIM;
                                cam_cueball();
                                inputdelay = 50;
                                set_cam(CAMERA_AIM);
                            }
                        }
                    }

                    // Player 1's timed ball in hand: after the delay the white is dropped at
                    // random and steering follows in TIMERP1SETWHITE2.
                    if (gamestate == TIMERP1SETWHITE)
                    {
                        target.Clear();
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {

                            currentPlayer = 1;
                            set_cam(CAMERA_FULLTABLE);
                            whitePocketed = false;
                            do
                            {
                                balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                            } while (cueballcollide());



                            gamestate = TIMERP1SETWHITE2;
                        }


                    }


                    //TIMERP1 START2
                    if (gamestate == TIMERP1SETWHITE2)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            currentPlayer = 1;
                            if (gamePad1State.DPad.Up == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.Y > 0 || Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                if (balls[0].getPosition().X > 60)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad1State.DPad.Down == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.Y < 0 || Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                if (balls[0].getPosition().X < tableTopEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X + 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X - 0.5f, balls[0].getPosition().Y, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad1State.DPad.Left == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.X < 0 || Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                if (balls[0].getPosition().Y > tableLeftEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                            }
                            if (gamePad1State.DPad.Right == ButtonState.Pressed || gamePad1State.ThumbSticks.Left.X > 0 || Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                if (balls[0].getPosition().Y < tableRightEdge)
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y + 0.5f, balls[0].getPosition().Z));
                                }
                                if (cueballcollide())
                                {
                                    balls[0].setPosition(new Vector3(balls[0].getPosition().X, balls[0].getPosition().Y - 0.5f, balls[0].getPosition().Z));
                                }
                            }


                            if (gamePad1State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q) == true)
                            {
                                ((Game1)Game).camera.zoom = 100;
                                // Confirming moves straight to TIMERP1AIM.
                                gamestate = TIMERP1AIM;
                                cam_cueball();
                                inputdelay = 50;
                                set_cam(CAMERA_AIM);
                            }
                        }
                    }

                    #endregion

                    #region timerP1Aim


                    //TIMERP1 AIM
                    if (gamestate == TIMERP1AIM)
                    {
                        // Timed aiming uses the same controls, charging and release as P1AIM,
                        // without onTheBlack or the demo switch. The shot leads to TIMERP1BIM.
                        currentPlayer = 1;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            gameStatusMsg = "Player 1 Aim";
                            firstballhit = NONE;
                            p1foul = false;
                            if (gamePad1State.Buttons.Y == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.C))
                            {
                                next_cam();
                                inputdelay = 20;
                            }
                            else
                            {
                                if (gamePad1State.DPad.Up == ButtonState.Pressed  || Keyboard.GetState().IsKeyDown(Keys.Up))
                                {
                                    ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + 0.5f;
                                }
                                if (gamePad1State.DPad.Down == ButtonState.Pressed  || Keyboard.GetState().IsKeyDown(Keys.Down))
                                {
                                    ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom - 0.5f;
                                }
                                if (Keyboard.GetState().IsKeyDown(Keys.O))
                                {
                                    ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle + 0.01f;
                                    updateTarget();
                                }
                                if (Keyboard.GetState().IsKeyDown(Keys.K))
                                {
                                    ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle - 0.005f;
                                    updateTarget();
                                }
                                if (gamePad1State.DPad.Left == ButtonState.Pressed  || Keyboard.GetState().IsKeyDown(Keys.Left))
                                {
                                    ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle - 0.005f;
                                    updateTarget();
                                }
                                if (gamePad1State.DPad.Right == ButtonState.Pressed  || Keyboard.GetState().IsKeyDown(Keys.Right))
                                {
                                    ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + 0.005f;
                                    updateTarget();
                                }
                                if (gamePad1State.ThumbSticks.Left.X != 0)
                                {
                                    ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + gamePad1State.ThumbSticks.Left.X / 30;
                                    updateTarget();
                                }
                                if (gamePad1State.ThumbSticks.Left.Y != 0)
                                {
                                    ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + gamePad1State.ThumbSticks.Left.Y;
                                }




                                for (int i = 0; i < balls.Count; i++)
                                {
                                    balls[i].xvel = 0;
                                    balls[i].yvel = 0;
                                }

                                movePocketedBallsOffTable();
                                clearPocketed();
                                cam_cueball();
                                if (gamePad1State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q))
                                {
                                    power = power + 0.1f;
                                    if (power > 6)
                                    {
                                        power = 6;
                                    }
                                }
                                if (power > 0)
                                {
                                    if (Keyboard.GetState().IsKeyUp(Keys.Q))
                                    {
                                        if (gamePad1State.Buttons.A == ButtonState.Released)
                                        {
                                            Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                                            balls[0].xvel = 0 - dirfacevect.X * power;
                                            balls[0].yvel = 0 - dirfacevect.Y * power;
                                            power = 0;
                                            target.Clear();
                                            pocketedingo.Clear();
                                            inputdelay = 100;
                                            ballCue.Play();
                                            // The cue sound plays and TIMERP1BIM, further down,
                                            // starts moving the balls in this same tick.
                                            gamestate = TIMERP1BIM;
                                        }
                                    }
                                }
                            }

                        }
                    }
                    #endregion

                    #region timerP2Aim


                    // Timed aiming for player 2 matches P2AIM2's controls. The join check is done
                    // earlier, in TIMERP2SETWHITE2, and the shot leads to TIMERP2BIM.
                    if (gamestate == TIMERP2AIM2)
                    {
                        currentPlayer = 2;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (gamePad2State.Buttons.Y == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.C))
                            {
                                next_cam();
                                inputdelay = 20;
                            }
                            gameStatusMsg = "Player 2 Aim";
                            firstballhit = NONE;
                            p2foul = false;
                            if (gamePad2State.DPad.Up == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + 0.5f;
                            }
                            if (gamePad2State.DPad.Down == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom - 0.5f;
                            }
                            if (Keyboard.GetState().IsKeyDown(Keys.O))
                            {
                                ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle + 0.01f;
                                updateTarget();
                            }
                            if (Keyboard.GetState().IsKeyDown(Keys.K))
                            {
                                ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle - 0.01f;
                                updateTarget();
                            }
                            if (gamePad2State.DPad.Left == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Left))
                            {
                                ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle - 0.005f;
                                updateTarget();
                            }
                            if (gamePad2State.DPad.Right == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Right))
                            {
                                ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + 0.005f;
                                updateTarget();
                            }
                            if (gamePad2State.ThumbSticks.Left.Y != 0)
                            {
                                ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + gamePad2State.ThumbSticks.Left.Y;
                            }
                            if (gamePad2State.ThumbSticks.Left.X != 0)
                            {
                                ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + gamePad2State.ThumbSticks.Left.X / 30;
                                updateTarget();
                            }


                            for (int i = 0; i < balls.Count; i++)
                            {
                                balls[i].xvel = 0;
                                balls[i].yvel = 0;
                            }

                            movePocketedBallsOffTable();
                            clearPocketed();
                            cam_cueball();
                            if (gamePad2State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q))
                            {
                                power = power + 0.1f;
                                if (power > 6)
                                {
                                    power = 6;
                                }
                            }

                            if (power > 0)
                            {
                                if (Keyboard.GetState().IsKeyUp(Keys.Q))
                                {
                                    if (gamePad2State.Buttons.A == ButtonState.Released)
                                    {
                                        Vector3 dirfacevect = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
                                        balls[0].xvel = 0 - dirfacevect.X * power;
                                        balls[0].yvel = 0 - dirfacevect.Y * power;
                                        power = 0;
                                        target.Clear();
                                        pocketedingo.Clear();
                                        inputdelay = 100;
                                        ballCue.Play();
                                        gamestate = TIMERP2BIM;
                                    }
                                }
                            }
                        }

                    }

                    #endregion

                    #region timerBallsMoving


                    // Player 1's timed balls-moving state. The 100-tick delay and the camera
                    // switch at 10 work as in P1BIM.
                    if (gamestate == TIMERP1BIM)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                            if (inputdelay == 10)
                            {
                                force_cam(CAMERA_FULLTABLE);
                            }
                        }
                        // The timed score is recounted every tick as the number of object balls
                        // with pocketed set; the loop starts at index 1, so the cue ball is left
                        // out. Example: three pocketed object balls give p1score 3. The count is
                        // taken before moveBalls, so a ball dropping this tick is counted on the
                        // next.
                        p1score = 0;
                        for (int i = 1; i < balls.Count; i++)
                        {
                            if (balls[i].pocketed == true)
                            {
                                p1score++;
                            }
                        }

                        currentPlayer = 1;
                        gameStatusMsg = "";
                        moveBalls();
                        target.Clear();
                        if (Keyboard.GetState().IsKeyDown(Keys.Up))
                        {
                            ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + 0.5f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.Down))
                        {
                            ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom - 0.5f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.O))
                        {
                            ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle + 0.01f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.K))
                        {
                            ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle - 0.01f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.Left))
                        {
                            ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle - 0.01f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.Right))
                        {
                            ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + 0.01f;
                        }

                        #region checkForEndOfShot
                        // Timed play has no contact or wrong-ball fouls. Only a pocketed white
                        // matters, sending the player back to place it, and otherwise the same
                        // player aims again while the clock keeps running.
                        if (areBallsMoving() == false)
                        {
                            // END OF SHOT!

                            #region pottedBalls
                            if (whitePocketed == true)
                            {


                                popupMsg("White ball pocketed", 200);
                                balls[0].pocketed = false;
                                do
                                {
                                    balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                                } while (cueballcollide());
                                p1foul = true;
                                // Control returns to the start of the timed set-white sequence,
                                // which re-drops the white once the delay has drained.
                                gamestate = TIMERP1SETWHITE;


                            }
                            else
                            {
                                cam_cueball();
                                set_cam(CAMERA_AIM);
                                gamestate = TIMERP1AIM;

                            }
                        }
                        #endregion


                        #endregion

                    }


                    // The mirror of TIMERP1BIM, writing p2score from the same pocketed count. The
                    // clock keeps counting through every state of the turn.
                    if (gamestate == TIMERP2BIM)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                            if (inputdelay == 10)
                            {
                                force_cam(CAMERA_FULLTABLE);
                            }
                        }

                        p2score = 0;
                        for (int i = 1; i < balls.Count; i++)
                        {
                            if (balls[i].pocketed == true)
                            {
                                p2score++;
                            }
                        }




                        currentPlayer = 2;


                        gameStatusMsg = "";
                        moveBalls();
                        target.Clear();
                        if (Keyboard.GetState().IsKeyDown(Keys.Up))
                        {
                            ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom + 0.5f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.Down))
                        {
                            ((Game1)Game).camera.zoom = ((Game1)Game).camera.zoom - 0.5f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.O))
                        {
                            ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle + 0.01f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.K))
                        {
                            ((Game1)Game).camera.HorizontalAngle = ((Game1)Game).camera.HorizontalAngle - 0.01f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.Left))
                        {
                            ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle - 0.01f;
                        }
                        if (Keyboard.GetState().IsKeyDown(Keys.Right))
                        {
                            ((Game1)Game).camera.verticalAngle = ((Game1)Game).camera.verticalAngle + 0.01f;
                        }

                        #region checkForEndOfShot
                        if (areBallsMoving() == false)
                        {
                            // END OF SHOT!

                            #region pottedBalls
                            if (whitePocketed == true)
                            {


                                popupMsg("White ball pocketed", 200);
                                balls[0].pocketed = false;
                                do
                                {
                                    balls[0].setPosition(new Vector3(60, ((Game1)Game).rnd.Next((int)tableLeftEdge, (int)tableRightEdge), -1.2f));
                                } while (cueballcollide());
                                p2foul = true;
                                gamestate = TIMERP2SETWHITE;


                            }
                            else
                            {
                                cam_cueball();
                                set_cam(CAMERA_AIM);
                                gamestate = TIMERP2AIM;

                            }
                        }
                        #endregion


                        #endregion

                    }

                    #endregion


                    #region upsell

                    //UPSELLEXIT
                    if (gamestate == UPSELLEXIT)
                    {
                        // After the delay, A on pad 1 moves to UPSELLEXIT2, which sits further
                        // down and ends the game in this same tick.
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {

                            if (gamePad1State.Buttons.A == ButtonState.Pressed)
                            {
                                gamestate = UPSELLEXIT2;
                            }
                        }
                    }

                    if (gamestate == UPSELLEXIT2)
                    {
                        ((Game1)Game).Exit();
                    }

                    //UPSELL
                    if (gamestate == UPSELL)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {

                            if (gamePad1State.Buttons.A == ButtonState.Pressed)
                            {
                                gamestate = UPSELL2;
                            }
                        }
                    }

                    // Returns to the menu with intro music. In trial mode, when no guide overlay
                    // is already open, it opens the marketplace for player 1 and ignores any
                    // exception from that call. The 40-tick delay stops the same A press from
                    // picking a menu item at once.
                    if (gamestate == UPSELL2)
                    {
                        gamestate = MAINMENU;
                        MediaPlayer.Stop();
                        MediaPlayer.IsRepeating = true;
                        if (music)
                        {
                            MediaPlayer.Play(introMusic);
                        }
                        if (Guide.IsTrialMode == true && !Guide.IsVisible)
                        {
                            try
                            {
                                Guide.ShowMarketplace(player1);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        inputdelay = 40;
                    }

                    #endregion
                    #region mainmenu

                    //MAIN MENU
                    if (gamestate == MAINMENU)
                    {
                        // Every tick on the menu resets the potted counts and gTime, stops the
                        // clock with -1, and forgets player 2's join, so each new match asks for
                        // player 2 again.
                        p1potted = 0;
                        p2potted = 0;

                        gTime = 0;
                        clock = -1;
                       player2loggedin = false;
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            // Up and down move the cursor with a 20-tick delay and a click sound.
                            // The range is 0–4, or 0–5 in trial mode, where the buy entry sits at
                            // 5.
                            if (gamePad1State.DPad.Up == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                ballClack.Play();
                                if (mainmenupos > 0)
                                {
                                    mainmenupos--;
                                }
                                inputdelay = 20;
                            }
                            if (gamePad1State.DPad.Down == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                ballClack.Play();
                                if (Guide.IsTrialMode == true)
                                {
                                    if (mainmenupos < 5)
                                    {
                                        mainmenupos++;
                                    }
                                }
                                else
                                {
                                    if (mainmenupos < 4)
                                    {
                                        mainmenupos++;
                                    }
                                }

                                inputdelay = 20;
                            }
                            // A or Q selects. The intro music is swapped for gameMusic before the
                            // choice is acted on, so even an upsell choice switches tracks until
                            // UPSELL2 restarts introMusic.
                            if (gamePad1State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q))
                            {
                                ballCue.Play();
                                MediaPlayer.Stop();
                                MediaPlayer.IsRepeating = true;
                                if (music)
                                {
                                    MediaPlayer.Play(gameMusic);
                                }

                                //game mode
                                //vs cpu
                                if (mainmenupos == 0)
                                {
                                    // Against the computer, inputdelay is set to 400 and then to
                                    // 50, so the later value of 50 is the one used.
                                    inputdelay = 400;
                                    players = 1;
                                    frames = 1;
                                    inputdelay = 50;
                                    gametype = STDPOOL;
                                    gamestate = SELECTFRAMES;
                                    hideframes = false;
                                    demomode = false;
                                    setupTable();
                                }
                                // //2 player
                                if (mainmenupos == 1)
                                {
                                    // Two-player standard play and both timed modes are locked in
                                    // trial mode and lead to UPSELL instead.
                                    if (Guide.IsTrialMode == true)
                                    {
                                        inputdelay = 50;
                                        gamestate = UPSELL;
                                    }
                                    else
                                    {
                                        players = 2;
                                        frames = 1;
                                        // A 400-tick delay. SELECTFRAMESA does not count it down,
                                        // so SELECTFRAMES2 starts counting it only after player 2
                                        // has joined.
                                        inputdelay = 400;
                                        gametype = STDPOOL;
                                        gamestate = SELECTFRAMES;
                                        demomode = false;
                                        hideframes = false;
                                        setupTable();
                                    }
                                }
                                if (mainmenupos == 2)
                                {

                                    if (Guide.IsTrialMode == true)
                                    {
                                        inputdelay = 50;
                                        gamestate = UPSELL;
                                    }
                                    else
                                    {
                                        players = 1;
                                        currentPlayer = 1;
                                        frames = 1;
                                        inputdelay = 100;
                                        clock = -1;
                                        gametype = AGAINSTTHECLOCK;
                                        // Timed games skip frame selection and go straight to
                                        // TIMERGAMESTART, which is further up, so it runs on the
                                        // next tick.
                                        gamestate = TIMERGAMESTART;
                                        demomode = false;
                                        setupTable();

                                    }
                                }
                                if (mainmenupos == 3)
                                {
                                    if (Guide.IsTrialMode == true)
                                    {
                                        inputdelay = 50;
                                        gamestate = UPSELL;
                                    }
                                    else
                                    {
                                        players = 2;
                                        currentPlayer = 1;
                                        frames = 1;
                                        inputdelay = 50;
                                        clock = -1;
                                        gametype = AGAINSTTHECLOCK;
                                        gamestate = TIMERGAMESTART;
                                        demomode = false;
                                        setupTable();
                                    }
                                }
                                if (mainmenupos == 4)
                                {
                                    // In trial mode the exit entry shows the upsell screen before
                                    // leaving; otherwise the game exits at once.
                                    if (Guide.IsTrialMode == true)
                                    {
                                        inputdelay = 50;
                                        mainmenupos = 1;
                                        gamestate = UPSELLEXIT;
                                    }
                                    else
                                    {
                                        ((Game1)Game).Exit();
                                    }
                                }
 
                                // //buy the game
                                if (mainmenupos == 5)
                                {
                                    if (Guide.IsTrialMode == true)
                                    {
                                        inputdelay = 50;
                                        mainmenupos = 1;
                                        gamestate = UPSELL;
                                    }
                                }
                            }



                        }
                    }

                    #endregion

                    // gTime counts ticks while gamestate is numerically below TIMERGAMESTART2 and
                    // is capped at 1200. MAINMENU sets it back to 0 each tick.
                    if (gamestate < TIMERGAMESTART2)
                    {
                        gTime = gTime + 1;
                        if (gTime > 1200)
                        {
                            gTime = 1200;
                        }
                    }





                    #region selectframes

                    //selectframes
                    if (gamestate == SELECTFRAMES)
                    {
                        // For two-player games the join prompt is raised, then SELECTFRAMESA,
                        // which sits directly below, starts polling in the same tick.
                        if (players == 2 && player2loggedin == false)
                        {
                            popupMsg("player 2 press start", 999);
                        }

                        gamestate = SELECTFRAMESA;

                    }



                    //SELECTFRAMES2
                    if (gamestate == SELECTFRAMESA)
                    {
                        if (players == 2 && player2loggedin == false)
                        {
                            for (int index = 0; index < 4; index++)
                            {
                                GamePadState padState = GamePad.GetState((PlayerIndex)index);
                                if (padState.Buttons.Start == ButtonState.Pressed)
                                {
                                    player2 = (PlayerIndex)index;
                                    if (player2 == player1)
                                    {
                                        player2loggedin = false;
                                    }
                                    else
                                    {
                                        player2loggedin = true;
                                        popupmsgTimeout = 0;
                                        gamer2 = Gamer.SignedInGamers[player2];
                                        if (gamer2 != null)
                                        {
                                            p2name = gamer2.Gamertag;
                                        }
                                        else
                                        {
                                            Guide.ShowSignIn(1, false);
                                        }
                                    }
                                }
                                //broken because two player games receive unwanted input after frame finishes... so howzat can't be trapped for.
                                // so as not to brick two player games at the start of a frame, the keyboard has a check to stop / enable a 'ready wait'.
                                if (Keyboard.GetState().IsKeyDown(Keys.Z))
                                {
                                    player2loggedin = true;
                                    popupmsgTimeout = 0;
                                }
                            }

                        }
                        else
                        {
                            // Once player 2 has joined, or straight away in one-player games, the
                            // frame count can be chosen.
                            gamestate = SELECTFRAMES2;

                        }

                    }

                    if (gamestate == SELECTFRAMES2)
                    {
                        if (inputdelay > 0)
                        {
                            inputdelay--;
                        }
                        else
                        {
                            if (gamePad1State.DPad.Up == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Up))
                            {
                                // Frames step by 2 so the count stays odd and a match cannot end
                                // level. It is capped at 15 and never goes below 1.
                                frames += 2;
                                if (frames > 15)
                                {
                                    frames = 15;
                                }
                                inputdelay = 40;
                            }
                            if (gamePad1State.DPad.Down == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Down))
                            {
                                if (frames > 1)
                                {
                                    frames -= 2;
                                }
                                inputdelay = 40;
                            }
                            // A or Q starts the match. STDGAMESTART sits further up, so it runs on
                            // the next tick.
                            if (gamePad1State.Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Q) == true)
                            {
                                gamestate = STDGAMESTART;
                            }
                        }
                    }

                    #endregion


                    // base.Update is reached only when the guide is hidden and nothing earlier in
                    // the tick threw.
                    base.Update(gameTime);
                }
            }
            catch (Exception)
            {
            }
		}
	}
}
