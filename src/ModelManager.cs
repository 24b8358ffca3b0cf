/*
 * Sets up a pool game component: integer codes for menu, turn, timer and demo states, colour codes
 * for balls, and fields for scores, fouls, pocketing, cameras, input and loaded assets. Initialize
 * points the game's view camera at the full-table views, and base.Initialize then triggers
 * LoadContent. LoadContent loads fonts, textures, ball and table models, sounds and songs, places
 * the table, and then calls setupTable. setupTable rebuilds the ball list from the loaded models,
 * cue ball first and then a fifteen-ball triangle whose models and colours depend on demomode,
 * gametype and currentPlayer. Because of this order, the ball models must be loaded before any
 * rack is built.
 */
namespace _galreLin {
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.GamerServices;

    public partial class ModelManager : DrawableGameComponent {
        /// <summary>
        /// Demo-mode state codes held in demogamestate. The values are not in declaration order:
        /// DEMOBIM is 2 and DEMOCPUSHOOT is 3, so compare against the names and not against assumed
        /// sequence numbers.
        /// </summary>
        private const int DEMOOFF = 0;
        private const int DEMOCPUAIM = 1;
        private const int DEMOCPUSHOOT = 3;
        private const int DEMOCPUAIMSAFETY = 4;
        private const int DEMOBIM = 2;

        /// <summary>
        /// Colour codes stored in each ball's colour field by setupTable. WHITE through YELLOW take
        /// 0 to 3, and NONE is 4 so that it cannot equal any of them. WHITE is 0, so any rack slot
        /// that setupTable leaves unassigned reads as WHITE.
        /// </summary>
        private const int NONE = 4;
        private const int WHITE = 0;
        private const int BLACK = 1;
        private const int RED = 2;
        private const int YELLOW = 3;

        private int p1potted = 0;
        private int p2potted = 0;
        private Vector3[] tpos;
        /// <summary>
        /// setupTable reads this in against-the-clock mode: player 1 is racked all yellow and
        /// player 2 all red.
        /// </summary>
        private int currentPlayer = 1;
        private bool stoptheclock = false;
        private bool player2loggedin = false;
        private bool stopleclock = false;
        private bool hideframes = false;

        /// <summary>
        /// Starts true, so the rack built during LoadContent is the demo layout.
        /// </summary>
        private bool demomode = true;

        private int flash = 0;

        private PlayerIndex player1;
        private PlayerIndex player2;

        /// <summary>
        /// Starts at 1, which equals STDPOOL, declared further down.
        /// </summary>
        private int gametype = 1;

        /// <summary>
        /// Turn and flow state codes stored in gamestate. Each name needs a distinct value, because
        /// states are told apart only by number.
        /// </summary>
        private const int P1AIM = 0;
        private const int P1BIM = 1;
        private const int P2AIM = 2;
        private const int CPUSHOOT = 3;

        private const int P2BIM = 4;
        private const int CPUAIMSAFETY = 5;

        /// <summary>
        /// Has the value 3, the same as CPUSHOOT, so a gamestate equal to 3 matches both names.
        /// </summary>
        private const int CPUSNOOKERED = 3;

        /// <summary>
        /// Demo play begins in the CPU-aim state.
        /// </summary>
        private int demogamestate = DEMOCPUAIM;
        private int gTime = 0;

        private const int P1SETWHITE = 6;
        private const int P2SETWHITE = 7;

        private const int P1SELECTCOLOUR = 8;
        private const int P2SELECTCOLOUR = 9;

        private const int P1SETWHITE2 = 10;
        private const int P2SETWHITE2 = 11;

        private const int CPUAIM = 12;
        private const int P2AIM2 = 13;

        private const int P1SELECTCOLOUR2 = 15;
        private const int P2SELECTCOLOUR2 = 16;

        private const int P1WIN = 17;
        private const int P2WIN = 18;

        private const int NEXTFRAME = 19;
        private const int STDGAMEOVER = 20;

        private const int P1BREAK = 21;
        private const int P2BREAK = 22;

        private const int PAUSED = 23;
        private const int BACKTOMAINMENU = 24;

        private const int TIMERP1AIM = 25;
        private const int TIMERP1SETWHITE = 26;
        private const int TIMERP2SETWHITE = 27;
        private const int TIMERP2SETWHITE2 = 28;
        private const int TIMERP2AIM = 29;
        private const int TIMERP1SETWHITE2 = 30;
        private const int TIMERP1BIM = 31;
        private const int TIMERP2BIM = 32;
        private const int TIMERP2AIM2 = 33;
        private const int TIMERGAMESTART = 34;
        private const int TIMERNEXTFRAME = 35;
        private const int TIMERTIMEUP = 36;
        private const int TIMERGAMEOVER = 37;
        private const int TWOPTIMERGAMEOVER = 38;
        private const int STDGAMEOVER2 = 39;
        private const int CPUAIM2 = 40;
        private const int TIMERGAMESTART2 = 41;
        private const int SELECTFRAMES2 = 42;
        private const int SELECTFRAMESA = 43;
        private const int TIMERGAMESTARTA = 44;

        private const int UPSELL = 45;
        private const int UPSELL2 = 46;
        private const int UPSELLEXIT = 47;
        private const int UPSELLEXIT2 = 48;

        private const int SHOWINFO = 49;

        /// <summary>
        /// Menu and start states use the high range 97 to 101, apart from the in-game codes 0 to
        /// 49. START, at 101, is the state gamestate takes at construction.
        /// </summary>
        private const int STDGAMESTART = 100;
        private const int MAINMENU = 99;
        private const int SELECTFRAMES = 98;
        private const int SHOWCONTROLS = 97;

        private const int START = 101;

        private bool music = true;
        /// <summary>
        /// Rebuilt by setupTable. Index 0 is always the cue ball and indices 1 to 15 are the rack,
        /// so code that addresses balls[0] as the cue ball relies on that order.
        /// </summary>
        private List<SpinningEnemy> balls = new List<SpinningEnemy>();
        private List<SpinningEnemy> tballs = new List<SpinningEnemy>();
        private List<int> pocketedingo = new List<int>();
        /// <summary>
        /// Holds the table model, which LoadContent adds once. It is not cleared by setupTable.
        /// </summary>
        private List<SpinningEnemy> table = new List<SpinningEnemy>();
        /// <summary>
        /// Begins at START, the highest state code.
        /// </summary>
        private int gamestate = START;
        private int p1score = 0;
        private int p2score = 0;
        private int pktcount = 0;
        private int firstballhit = 0;

        private float power = 0;

        private bool whitePocketed = false;
        private bool redPocketed = false;
        private bool yellowPocketed = false;
        private bool blackPocketed = false;

        private bool p1foul = false;
        private bool p2foul = false;

        /// <summary>
        /// Camera mode codes. currentCamera starts at CAMERA_FULLTABLE, which agrees with
        /// Initialize pointing the view camera at the full-table settings.
        /// </summary>
        private const int CAMERA_AIM = 0;
        private const int CAMERA_FULLTABLE = 1;

        /// <summary>
        /// Values for gametype. setupTable picks the rack layout from these, and a gametype
        /// matching neither leaves the rack arrays at their defaults.
        /// </summary>
        private const int STDPOOL = 1;
        private const int AGAINSTTHECLOCK = 2;

        private int frames = 5;

        private bool breakshot = false;
        private int playerbreak = 0;
        private int clock;
        private int p1reqcolour1;
        private int p1reqcolour2;
        private int p2reqcolour1;
        private int p2reqcolour2;
        private int currentCamera = CAMERA_FULLTABLE;

        private string p1name = "Player 1";
        private string p2name = "Player 2";
        private string framesind = "";

        private float xtotalspeed = 0;
        private int popupopacity;
        private int cameraTransitionDuration = 40;
        private float friction = 0.99f;

        private Texture2D ballred;
        private Texture2D ballyellow;
        private Texture2D ballblack;
        private Texture2D ballyellowred;
        private Texture2D statusbg;
        private Texture2D powerbg;
        private Texture2D popupbg;
        private Texture2D minicue;
        private Texture2D menufilter;
        private Texture2D background;
        private Texture2D controls;
        private Texture2D logo;
        private Texture2D buy;
        private Texture2D bottombuttons;
        private Texture2D poolrules;

        private SoundEffect ballClack;
        private SoundEffect ballCue;
        private SoundEffect ballPocket;
        private SoundEffect ballCushion;
        private SoundEffectInstance fxInstance;
        private Song introMusic, gameMusic;
        private int pocketedcount;
        private int pocketedcolour;
        private float tangle = 0f;
        private float dx;
        private float dy;
        private float dist;

        private int keydelay;
        private string popupmsgString = "";

        private int oldgamestate = 0;

        public float repx, repy, repz;
        private GamePadState gamePad1State, gamePad2State;
        private List<SpinningEnemy> target = new List<SpinningEnemy>();
        private int popupmsgTimeout;
        private int popupmsgmaxtime;
        private Vector3 tablePos;
        private Model redball, yellowball, whiteball, blackball, guidesphere;
        private SignedInGamer gamer;
        private SignedInGamer gamer2;
        private float testballx, testbally;
        private SpriteFont arial;
        private SpriteFont playernames;
        private SpriteFont bigscorefont;
        private int inputdelay;
        private int mainmenupos = 0;
        private float movecamHorizangle;
        private float movecamVertangle;
        private float movecamZoom;
        private Vector3 movecamPos;
        private Vector3 movecamLookat;
        private int movecam = 0;

        private int players = 1;

        /// <summary>
        /// Play-area bounds in table units. setupTable uses only tableBottomEdge, placing the rack
        /// apex at half of it, -62.15 along x.
        /// </summary>
        private float tableLeftEdge = -80f;
        private float tableRightEdge = 81f;
        private float tableTopEdge = 120.1f;
        private float tableBottomEdge = -124.3f;
        /// <summary>
        /// Matches the local ballRadius of 8 in setupTable, which is used as the centre-to-centre
        /// spacing of racked balls. Keep the two equal if either changes.
        /// </summary>
        private float ballDiameter = 8f;
        private string gameStatusMsg = "";

        /// <summary>
        /// Does no setup of its own. Cameras are set in Initialize and assets and balls in
        /// LoadContent.
        /// </summary>
        public ModelManager(Game game)
            : base(game) {
        }

        #region Initialization

        /// <summary>
        /// Copies the horizontal and vertical angles, zoom, position and target of cameraFullTable
        /// into the current viewcam. It then replaces viewcam with cameraFullTable2, so the camera
        /// in use afterwards is cameraFullTable2.
        /// </summary>
        public override void Initialize() {
            ((Game1)base.Game).viewcam.horizontalAngle = ((Game1)base.Game).cameraFullTable.horizontalAngle;
            ((Game1)base.Game).viewcam.verticalAngle = ((Game1)base.Game).cameraFullTable.verticalAngle;
            ((Game1)base.Game).viewcam.zoom = ((Game1)base.Game).cameraFullTable.zoom;
            ((Game1)base.Game).viewcam.position = ((Game1)base.Game).cameraFullTable.position;
            ((Game1)base.Game).viewcam.targetPosition = ((Game1)base.Game).cameraFullTable.targetPosition;
            ((Game1)base.Game).viewcam = ((Game1)base.Game).cameraFullTable2;
            // For a DrawableGameComponent, base.Initialize calls LoadContent, so the camera is set
            // before any asset or ball exists.
            base.Initialize();
        }
        #endregion


        #region Graphics Content
        /// <summary>
        /// Loads every asset through the game's content manager by asset name, with folders given
        /// by the fonts\\ and models\\ prefixes. A missing asset makes Content.Load throw, and
        /// LoadContent stops at that point.
        /// </summary>
        protected override void LoadContent() {
            arial = base.Game.Content.Load<SpriteFont>("fonts\\Arial");
            playernames = base.Game.Content.Load<SpriteFont>("fonts\\playernames");
            bigscorefont = base.Game.Content.Load<SpriteFont>("fonts\\bigscorefont");
            ballred = base.Game.Content.Load<Texture2D>("ballred");
            ballyellow = base.Game.Content.Load<Texture2D>("ballyellow");
            ballblack = base.Game.Content.Load<Texture2D>("ballblack");
            ballyellowred = base.Game.Content.Load<Texture2D>("ballyellowred");
            statusbg = base.Game.Content.Load<Texture2D>("statusbg");
            powerbg = base.Game.Content.Load<Texture2D>("powerbg");
            popupbg = base.Game.Content.Load<Texture2D>("popupbg");
            minicue = base.Game.Content.Load<Texture2D>("minicue");
            menufilter = base.Game.Content.Load<Texture2D>("menufilter");
            background = base.Game.Content.Load<Texture2D>("bacground");
            controls = base.Game.Content.Load<Texture2D>("controls");
            logo = base.Game.Content.Load<Texture2D>("logo");
            buy = base.Game.Content.Load<Texture2D>("buy");
            bottombuttons = base.Game.Content.Load<Texture2D>("bottombuttons");
            poolrules = base.Game.Content.Load<Texture2D>("poolrules");

            // These models are copied into the rack arrays by setupTable, so they must be loaded
            // before the setupTable call below. A rack built earlier would hold null models.
            redball = base.Game.Content.Load<Model>("models\\redball");
            yellowball = base.Game.Content.Load<Model>("models\\yellowball");
            blackball = base.Game.Content.Load<Model>("models\\blackball");
            whiteball = base.Game.Content.Load<Model>("models\\whiteball");
            guidesphere = base.Game.Content.Load<Model>("models\\guidesphere");
            ballClack = base.Game.Content.Load<SoundEffect>("ballclack");
            ballCue = base.Game.Content.Load<SoundEffect>("ballcue");
            ballPocket = base.Game.Content.Load<SoundEffect>("ballpocket");
            ballCushion = base.Game.Content.Load<SoundEffect>("ballcushion");

            introMusic = base.Game.Content.Load<Song>("igPoolmenu2");
            gameMusic = base.Game.Content.Load<Song>("galreLinIntro2");


            // The table is added with zero velocity at a fixed position. It goes into the table
            // list, separate from balls, so rebuilding the rack never touches it.
            Vector3 position = new Vector3(-725f, 1450f, -2000f);
            Vector3 velocity = new Vector3(0f, 0f, 0f);
            table.Add(new SpinningEnemy(base.Game.Content.Load<Model>("models\\billiardtable"), position, velocity, 0.0f, 0.0f, 1.575f, 125f));


            // Builds the rack now that the models exist. The cue ball at index 0 is then given a
            // zero direction and zero speed, so it starts at rest.
            setupTable();
            balls[0].setDirection(new Vector3(0f, 0f, 0f));
            balls[0].setSpeed(0f);
            base.LoadContent();
        }

        #endregion

        /// <summary>
        /// Clears and refills balls. The cue ball is placed first, then five rows of 1 to 5 balls,
        /// giving 15 rack balls and 16 entries in all. Each rack ball takes its model from balltype
        /// and its colour code from ballcolour, both indexed by the running counter n. If none of
        /// the branches below applies, for example gametype outside STDPOOL and AGAINSTTHECLOCK, or
        /// currentPlayer other than 1 or 2 in clock mode, balltype stays null and ballcolour stays
        /// 0 (WHITE).
        /// </summary>
        public void setupTable() {
            balls.Clear();
            Vector3 position, velocity;
            float ballRadius;
            Model[] balltype = new Model[15];
            int[] ballcolour = new int[15];
            int n = 0;
            // The demo rack uses the same model pattern as standard pool, but every colour code is
            // RED whatever model is drawn.
            if (demomode) {
                balltype[0] = redball;
                balltype[1] = redball;
                balltype[2] = yellowball;
                balltype[3] = yellowball;
                balltype[4] = blackball;
                balltype[5] = redball;
                balltype[6] = redball;
                balltype[7] = yellowball;
                balltype[8] = redball;
                balltype[9] = yellowball;
                balltype[10] = yellowball;
                balltype[11] = yellowball;
                balltype[12] = redball;
                balltype[13] = yellowball;
                balltype[14] = redball;
                ballcolour[0] = RED;
                ballcolour[1] = RED;
                ballcolour[2] = RED;
                ballcolour[3] = RED;
                ballcolour[4] = RED;
                ballcolour[5] = RED;
                ballcolour[6] = RED;
                ballcolour[7] = RED;
                ballcolour[8] = RED;
                ballcolour[9] = RED;
                ballcolour[10] = RED;
                ballcolour[11] = RED;
                ballcolour[12] = RED;
                ballcolour[13] = RED;
                ballcolour[14] = RED;
            } else {
                // Seven red, seven yellow and one black. The black is at n = 4, which is the
                // middle ball of the third row (n = 3, 4, 5 for i = 2).
                if (gametype == STDPOOL) {
                    balltype[0] = redball;
                    balltype[1] = redball;
                    balltype[2] = yellowball;
                    balltype[3] = yellowball;
                    balltype[4] = blackball;
                    balltype[5] = redball;
                    balltype[6] = redball;
                    balltype[7] = yellowball;
                    balltype[8] = redball;
                    balltype[9] = yellowball;
                    balltype[10] = yellowball;
                    balltype[11] = yellowball;
                    balltype[12] = redball;
                    balltype[13] = yellowball;
                    balltype[14] = redball;
                    ballcolour[0] = RED;
                    ballcolour[1] = RED;
                    ballcolour[2] = YELLOW;
                    ballcolour[3] = YELLOW;
                    ballcolour[4] = BLACK;
                    ballcolour[5] = RED;
                    ballcolour[6] = RED;
                    ballcolour[7] = YELLOW;
                    ballcolour[8] = RED;
                    ballcolour[9] = YELLOW;
                    ballcolour[10] = YELLOW;
                    ballcolour[11] = YELLOW;
                    ballcolour[12] = RED;
                    ballcolour[13] = YELLOW;
                    ballcolour[14] = RED;
                }
                // In against-the-clock mode the whole rack is one colour, chosen by whose turn it
                // is. Player 2 gets red here.
                if (gametype == AGAINSTTHECLOCK && currentPlayer == 2) {
                    balltype[0] = redball;
                    balltype[1] = redball;
                    balltype[2] = redball;
                    balltype[3] = redball;
                    balltype[4] = redball;
                    balltype[5] = redball;
                    balltype[6] = redball;
                    balltype[7] = redball;
                    balltype[8] = redball;
                    balltype[9] = redball;
                    balltype[10] = redball;
                    balltype[11] = redball;
                    balltype[12] = redball;
                    balltype[13] = redball;
                    balltype[14] = redball;
                    ballcolour[0] = RED;
                    ballcolour[1] = RED;
                    ballcolour[2] = RED;
                    ballcolour[3] = RED;
                    ballcolour[4] = RED;
                    ballcolour[5] = RED;
                    ballcolour[6] = RED;
                    ballcolour[7] = RED;
                    ballcolour[8] = RED;
                    ballcolour[9] = RED;
                    ballcolour[10] = RED;
                    ballcolour[11] = RED;
                    ballcolour[12] = RED;
                    ballcolour[13] = RED;
                    ballcolour[14] = RED;
                }
                // Player 1 gets an all-yellow rack.
                if (gametype == AGAINSTTHECLOCK && currentPlayer == 1) {
                    balltype[0] = yellowball;
                    balltype[1] = yellowball;
                    balltype[2] = yellowball;
                    balltype[3] = yellowball;
                    balltype[4] = yellowball;
                    balltype[5] = yellowball;
                    balltype[6] = yellowball;
                    balltype[7] = yellowball;
                    balltype[8] = yellowball;
                    balltype[9] = yellowball;
                    balltype[10] = yellowball;
                    balltype[11] = yellowball;
                    balltype[12] = yellowball;
                    balltype[13] = yellowball;
                    balltype[14] = yellowball;
                    ballcolour[0] = YELLOW;
                    ballcolour[1] = YELLOW;
                    ballcolour[2] = YELLOW;
                    ballcolour[3] = YELLOW;
                    ballcolour[4] = YELLOW;
                    ballcolour[5] = YELLOW;
                    ballcolour[6] = YELLOW;
                    ballcolour[7] = YELLOW;
                    ballcolour[8] = YELLOW;
                    ballcolour[9] = YELLOW;
                    ballcolour[10] = YELLOW;
                    ballcolour[11] = YELLOW;
                    ballcolour[12] = YELLOW;
                    ballcolour[13] = YELLOW;
                    ballcolour[14] = YELLOW;
                }
            }
            // Used as the spacing between ball centres, so adjacent balls touch at the 8-unit
            // diameter.
            ballRadius = 8f;
            velocity = new Vector3(0f, 0f, 0f);
            // The cue ball sits at x = 60 on the centre line, at the same z (-1.2) as the rack, on
            // the opposite side from the triangle.
            position = new Vector3(60f, 0f, -1.2f);
            balls.Add(new SpinningEnemy(whiteball, position, velocity, 0f, 0f, 0f, 1.1f));
            for (int i = 0; i < 5; i++) {
                for (int j = 0; j <= i; j++) {
                    // Row i moves i*8 further toward the bottom edge, and its balls are spaced 8
                    // apart and shifted by i*4 so each row is centred on y = 0. Example: for i =
                    // 0, x = -62.15 and y = 0. For i = 1, x = -70.15 and y = -4 or 4. For i = 4, x
                    // = -94.15 and y = -16, -8, 0, 8, 16.
                    position = new Vector3(tableBottomEdge / 2f - i * ballRadius, j * ballRadius - i * ballRadius / 2f, -1.2f);
                    balls.Add(new SpinningEnemy(balltype[n], position, velocity, 0f, 0f, 0f, 1.1f));
                    // The colour is set on the ball just added, which is the last entry. The cue
                    // ball never gets a colour here.
                    balls[balls.Count - 1].colour = ballcolour[n];
                    // n runs from 0 to 14 across the 1+2+3+4+5 slots, matching the 15-element
                    // arrays exactly. Adding a sixth row would index past their end.
                    n++;
                }
            }
        }
    }
}
