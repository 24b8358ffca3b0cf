/*
 * Runs the table side of a pool game: stepping ball motion each call with cushion bounces, pocket
 * detection, ball-to-ball collisions and friction, and crediting potted balls to players.
 * moveBalls is the main step, with sound and scoring. moveTBalls is a silent variant that only
 * counts pocketed balls in pocketedcount. The updateTarget family walks a point from the cue ball
 * away from the camera to place guide spheres in target and to report the first ball the line
 * reaches. Camera changes are split in two: set_cam, force_cam or next_cam store per-step deltas
 * and a step count in the movecam fields, and each later movemovecam call applies one step to
 * viewcam. Many methods share the fields dx, dy and dist as scratch space, so their values only
 * hold until the next such call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _galreLin {
    public partial class ModelManager : DrawableGameComponent {

        /// <summary>
        /// Rebuilds tballs as one SpinningEnemy per ball, in the same order, so index i in tballs
        /// always matches index i in balls; the Clear comes first so the Add order gives those
        /// indices.
        /// </summary>
        public void copyBallsToTballs() {
            tballs.Clear();
            for (int i = 0; i < balls.Count; i++) {
                tballs.Add(new SpinningEnemy(balls[i].model, balls[i].position, balls[i].getDirection(), 0, 0, 0, 1.1f));
                // Indexing tballs[i] here depends on the Clear above, which makes the element just
                // added sit at index i.
                tballs[i].position = balls[i].getPosition();
            }
        }

        /// <summary>
        /// Starts at index 1, so the cue ball at index 0 is never parked. Each parked ball gets a
        /// distinct far-off point, for example i = 3 goes to (4000, 4000, 4000), so parked balls
        /// sit apart from each other. The offtable flag makes moveBalls skip the ball from then on.
        /// </summary>
        public void movePocketedBallsOffTable() {
            for (int i = 1; i < balls.Count; i++) {
                if (balls[i].pocketed) {
                    balls[i].offtable = true;
                    balls[i].xvel = 0;
                    balls[i].yvel = 0;
                    balls[i].setPosition(new Vector3(1000 * (i + 1), 1000 * (i + 1), 1000 * (i + 1)));
                }
            }
        }

        /// <summary>
        /// Writes back positions only; velocities in balls are left as they are. tballs must hold
        /// at least balls.Count entries, as copyBallsToTballs leaves it, or the indexing throws.
        /// </summary>
        public void copyTballsToBalls() {
            for (int i = 0; i < balls.Count; i++) {
                balls[i].position = tballs[i].getPosition();
            }
        }

        /// <summary>
        /// Rebuilds the aiming guide as up to 50 spheres along the cue ball's shot line, bouncing
        /// off the table edges. Placement stops at the first point that comes within a ball
        /// diameter of any object ball.
        /// </summary>
        public void updateTarget() {

            target.Clear();

            float x, y;
            // The direction runs from the cue ball toward the camera, and each step below
            // subtracts it, so the points move away from the camera. For example, a unit vector of
            // (0.8, 0, 0.6) gives dx = 4 and dy = 0, so x drops by 4 each step. The step length in
            // the plane is at most 5, and less when the camera is high.
            Vector3 pos = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
            float dx = pos.X * 5;
            float dy = pos.Y * 5;
            x = balls[0].getPosition().X;
            y = balls[0].getPosition().Y;

            // flag is never set back to true, so once any point touches a ball, no later point is
            // added, even after the line passes the ball.
            bool flag = true;

            // 50 steps fix the guide's length at no more than 50 points.
            for (int i = 0; i < 50; i++) {
                x += -dx;
                y += -dy;

                // An edge crossing flips the step sign but does not move the point back, so the
                // point stays just past the edge for this step and comes back on the next.
                if (y < tableLeftEdge) {
                    dy = -dy;
                }
                if (y > tableRightEdge) {
                    dy = -dy;
                }
                if (x < tableTopEdge) {
                    dx = -dx;
                }
                if (x > tableBottomEdge) {
                    dx = -dx;
                }
                // Index 0 is skipped so the cue ball, where the line starts, does not count as a
                // hit.
                for (int j = 1; j < balls.Count; j++) {
                    // These assign the class fields dx, dy and dist, not the local step variables
                    // dx and dy declared above, so the walk direction is not affected. The
                    // comparison below reads the field dist.
                    this.dx = balls[j].getPosition().X - x;
                    this.dy = balls[j].getPosition().Y - y;
                    this.dist = (float)Math.Sqrt((this.dx * this.dx) + (this.dy * this.dy));
                    if (dist < ballDiameter) {
                        flag = false;
                    }
                }

                // Each guide sphere is placed at the cue ball's Z, so the guide lies in the cue
                // ball's plane.
                if (flag == true) {
                    target.Add(new SpinningEnemy(guidesphere, new Vector3(x, y, balls[0].getPosition().Z), new Vector3(0, 0, 0), 0, 0, 0, 1.1f));
                }

            }

        }

        /// <summary>
        /// Walks the same line as updateTarget, but returns the colour of the first object ball the
        /// line comes within a ball diameter of. The target guide points up to that step are kept.
        /// </summary>
        public int updateCPUTarget() {
            target.Clear();

            float x, y;
            Vector3 pos = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
            float dx = pos.X * 5;
            float dy = pos.Y * 5;
            x = balls[0].getPosition().X;
            y = balls[0].getPosition().Y;

            bool flag = true;

            for (int i = 0; i < 50; i++) {
                x += -dx;
                y += -dy;

                if (y < tableLeftEdge) {
                    dy = -dy;
                }
                if (y > tableRightEdge) {
                    dy = -dy;
                }
                if (x < tableTopEdge) {
                    dx = -dx;
                }
                if (x > tableBottomEdge) {
                    dx = -dx;
                }
                for (int j = 1; j < balls.Count; j++) {
                    this.dx = balls[j].getPosition().X - x;
                    this.dy = balls[j].getPosition().Y - y;
                    this.dist = (float)Math.Sqrt((this.dx * this.dx) + (this.dy * this.dy));
                    if (dist < ballDiameter) {
                        flag = false;
                        // Returning here ends the walk at the first ball reached, so later balls
                        // along the line are never reported.
                        return balls[j].colour;
                    }
                }

                if (flag == true) {
                    target.Add(new SpinningEnemy(guidesphere, new Vector3(x, y, balls[0].getPosition().Z), new Vector3(0, 0, 0), 0, 0, 0, 1.1f));
                }

            }
            // Reached only when none of the 50 steps came within a diameter of an object ball.
            return 0;
        }

        /// <summary>
        /// Same walk as updateCPUTarget, but returns the index in balls of the first ball reached.
        /// The index is always at least 1, so 0 means no ball was reached in 50 steps.
        /// </summary>
        public int updateCPUTargetReturnBall() {
            target.Clear();

            float x, y;
            Vector3 pos = Vector3.Normalize(((Game1)Game).camera.position - balls[0].getPosition());
            float dx = pos.X * 5;
            float dy = pos.Y * 5;
            x = balls[0].getPosition().X;
            y = balls[0].getPosition().Y;

            bool flag = true;

            for (int i = 0; i < 50; i++) {
                x += -dx;
                y += -dy;

                if (y < tableLeftEdge) {
                    dy = -dy;
                }
                if (y > tableRightEdge) {
                    dy = -dy;
                }
                if (x < tableTopEdge) {
                    dx = -dx;
                }
                if (x > tableBottomEdge) {
                    dx = -dx;
                }
                for (int j = 1; j < balls.Count; j++) {
                    this.dx = balls[j].getPosition().X - x;
                    this.dy = balls[j].getPosition().Y - y;
                    this.dist = (float)Math.Sqrt((this.dx * this.dx) + (this.dy * this.dy));
                    if (dist < ballDiameter) {
                        flag = false;
                        return j;
                    }
                }

                if (flag == true) {
                    target.Add(new SpinningEnemy(guidesphere, new Vector3(x, y, balls[0].getPosition().Z), new Vector3(0, 0, 0), 0, 0, 0, 1.1f));
                }

            }
            return 0;
        }

        /// <summary>
        /// Aims the camera target just beyond the cue ball, scaling its X and Y away from the
        /// origin by a factor of 1 + 1/9.5. For example, X = 19 gives a target X of 21. Z is copied
        /// unchanged.
        /// </summary>
        private void cam_cueball() {
            ((Game1)Game).camera.targetPosition.X = balls[0].getPosition().X + (balls[0].getPosition().X / 9.5f);
            ((Game1)Game).camera.targetPosition.Y = balls[0].getPosition().Y + (balls[0].getPosition().Y / 9.5f);
            ((Game1)Game).camera.targetPosition.Z = balls[0].getPosition().Z;
        }

        /// <summary>
        /// Applies one stored step per call while movecam is positive. After movecam calls, viewcam
        /// has moved by the full difference captured when the transition was set up. If the source
        /// cameras move during that time, viewcam still ends at the old target.
        /// </summary>
        private void movemovecam() {
            if (movecam > 0) {
                movecam--;
                ((Game1)Game).viewcam.horizontalAngle += movecamHorizangle;
                ((Game1)Game).viewcam.verticalAngle += movecamVertangle;
                ((Game1)Game).viewcam.zoom += movecamZoom;
                ((Game1)Game).viewcam.position += movecamPos;
                ((Game1)Game).viewcam.targetPosition += movecamLookat;
            }
        }

        /// <summary>
        /// Uses a single step, so viewcam reaches the chosen camera on the next movemovecam call.
        /// CAMERA_FULLTABLE is the full-table view and CAMERA_AIM the player camera.
        /// </summary>
        private void force_cam(int selectedCam) {

            // With one step, a single movemovecam call adds the whole difference, so the jump
            // lands on the next call.
            int movestepstotal = 1;

            if (selectedCam == CAMERA_FULLTABLE) {
                movecamHorizangle = (((Game1)Game).cameraFullTable.horizontalAngle - ((Game1)Game).viewcam.horizontalAngle) / movestepstotal;
                movecamVertangle = (((Game1)Game).cameraFullTable.verticalAngle - ((Game1)Game).viewcam.verticalAngle) / movestepstotal;
                movecamZoom = (((Game1)Game).cameraFullTable.zoom - ((Game1)Game).viewcam.zoom) / movestepstotal;
                movecamPos = (((Game1)Game).cameraFullTable.position - ((Game1)Game).viewcam.position) / movestepstotal;
                movecamLookat = (((Game1)Game).cameraFullTable.targetPosition - ((Game1)Game).viewcam.targetPosition) / movestepstotal;
                movecam = movestepstotal;
            }
            if (selectedCam == CAMERA_AIM) {
                movecamHorizangle = (((Game1)Game).camera.horizontalAngle - ((Game1)Game).viewcam.horizontalAngle) / movestepstotal;
                movecamVertangle = (((Game1)Game).camera.verticalAngle - ((Game1)Game).viewcam.verticalAngle) / movestepstotal;
                movecamZoom = (((Game1)Game).camera.zoom - ((Game1)Game).viewcam.zoom) / movestepstotal;
                movecamPos = (((Game1)Game).camera.position - ((Game1)Game).viewcam.position) / movestepstotal;
                movecamLookat = (((Game1)Game).camera.targetPosition - ((Game1)Game).viewcam.targetPosition) / movestepstotal;
                movecam = movestepstotal;
            }
            // currentCamera is stored even when selectedCam matches neither camera; in that case
            // the stored deltas and movecam are left as they were.
            currentCamera = selectedCam;
        }

        /// <summary>
        /// Splits the difference between viewcam and the chosen camera into
        /// cameraTransitionDuration equal steps. movemovecam then applies one step per call, giving
        /// a linear move.
        /// </summary>
        private void set_cam(int selectedCam) {
            if (selectedCam == CAMERA_FULLTABLE) {
                // For example, a duration of 20 with a horizontal angle gap of 1.0 gives a step of
                // 0.05, and 20 steps of 0.05 close the gap.
                movecamHorizangle = (((Game1)Game).cameraFullTable.horizontalAngle - ((Game1)Game).viewcam.horizontalAngle) / cameraTransitionDuration;
                movecamVertangle = (((Game1)Game).cameraFullTable.verticalAngle - ((Game1)Game).viewcam.verticalAngle) / cameraTransitionDuration;
                movecamZoom = (((Game1)Game).cameraFullTable.zoom - ((Game1)Game).viewcam.zoom) / cameraTransitionDuration;
                movecamPos = (((Game1)Game).cameraFullTable.position - ((Game1)Game).viewcam.position) / cameraTransitionDuration;
                movecamLookat = (((Game1)Game).cameraFullTable.targetPosition - ((Game1)Game).viewcam.targetPosition) / cameraTransitionDuration;
                movecam = cameraTransitionDuration;
            }
            if (selectedCam == CAMERA_AIM) {
                movecamHorizangle = (((Game1)Game).camera.horizontalAngle - ((Game1)Game).viewcam.horizontalAngle) / cameraTransitionDuration;
                movecamVertangle = (((Game1)Game).camera.verticalAngle - ((Game1)Game).viewcam.verticalAngle) / cameraTransitionDuration;
                movecamZoom = (((Game1)Game).camera.zoom - ((Game1)Game).viewcam.zoom) / cameraTransitionDuration;
                movecamPos = (((Game1)Game).camera.position - ((Game1)Game).viewcam.position) / cameraTransitionDuration;
                movecamLookat = (((Game1)Game).camera.targetPosition - ((Game1)Game).viewcam.targetPosition) / cameraTransitionDuration;
                movecam = cameraTransitionDuration;
            }
            currentCamera = selectedCam;
        }

        /// <summary>
        /// Switches between the two cameras, CAMERA_AIM and CAMERA_FULLTABLE, with the same eased
        /// transition as set_cam.
        /// </summary>
        private void next_cam() {
            // Any value above 1 wraps to CAMERA_AIM, so repeated calls alternate between the two
            // cameras handled below.
            currentCamera++;
            if (currentCamera > 1) {
                currentCamera = CAMERA_AIM;
            }
            if (currentCamera == CAMERA_FULLTABLE) {
                movecamHorizangle = (((Game1)Game).cameraFullTable.horizontalAngle - ((Game1)Game).viewcam.horizontalAngle) / cameraTransitionDuration;
                movecamVertangle = (((Game1)Game).cameraFullTable.verticalAngle - ((Game1)Game).viewcam.verticalAngle) / cameraTransitionDuration;
                movecamZoom = (((Game1)Game).cameraFullTable.zoom - ((Game1)Game).viewcam.zoom) / cameraTransitionDuration;
                movecamPos = (((Game1)Game).cameraFullTable.position - ((Game1)Game).viewcam.position) / cameraTransitionDuration;
                movecamLookat = (((Game1)Game).cameraFullTable.targetPosition - ((Game1)Game).viewcam.targetPosition) / cameraTransitionDuration;
                movecam = cameraTransitionDuration;
            }
            if (currentCamera == CAMERA_AIM) {
                movecamHorizangle = (((Game1)Game).camera.horizontalAngle - ((Game1)Game).viewcam.horizontalAngle) / cameraTransitionDuration;
                movecamVertangle = (((Game1)Game).camera.verticalAngle - ((Game1)Game).viewcam.verticalAngle) / cameraTransitionDuration;
                movecamZoom = (((Game1)Game).camera.zoom - ((Game1)Game).viewcam.zoom) / cameraTransitionDuration;
                movecamPos = (((Game1)Game).camera.position - ((Game1)Game).viewcam.position) / cameraTransitionDuration;
                movecamLookat = (((Game1)Game).camera.targetPosition - ((Game1)Game).viewcam.targetPosition) / cameraTransitionDuration;
                movecam = cameraTransitionDuration;
            }
        }

        /// <summary>
        /// Adds up the absolute x and y speeds of every ball, including parked ones. For example,
        /// velocities (0.3, -0.2) and (0, 0) sum to 0.5, which returns true.
        /// </summary>
        private bool areBallsMoving() {
            float result = 0;
            for (int i = 0; i < balls.Count; i++) {
                result += Math.Abs(balls[i].xvel);
                result += Math.Abs(balls[i].yvel);
            }
            // xtotalspeed keeps the raw sum, taken before the clamp below.
            xtotalspeed = result;
            // A sum above 100 is set to 0 and so reported as not moving. Since the sum is made of
            // absolute values, the negative test only applies to values that are not ordinary
            // numbers.
            if (result < 0 || result > 100) {
                result = 0;
            }
            if (result == 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Steps every moving ball in balls without sound, scoring or the Z drop. A ball that
        /// reaches a pocket zone is counted once in pocketedcount, marked tpocketed, and has its
        /// colour kept in pocketedcolour.
        /// </summary>
        private void moveTBalls() {

            for (int i = 0; i < balls.Count; i++) {
                // A ball with zero total speed is skipped entirely, so it is never tested for
                // pockets, cushions or collisions, and it is not updated.
                if (Math.Abs(balls[i].xvel) + Math.Abs(balls[i].yvel) > 0) {

                    // This zone and the next one catch a ball past a long edge with X between -6
                    // and 4, which is the middle pocket band.
                    if (balls[i].getPosition().Y < tableLeftEdge && balls[i].getPosition().X < 4 && balls[i].getPosition().X > -6) {
                        balls[i].xvel = 0;
                        balls[i].yvel = 0;
                        // Each pocketed ball is parked at its own Y of 1000 * (i + 1), so parked
                        // balls stay apart.
                        balls[i].setPosition(new Vector3(0, 1000 * (i + 1), 0));
                        // Both flags are tested so a ball already pocketed for real, or already
                        // counted here, is not counted again.
                        if (!balls[i].pocketed && !balls[i].tpocketed) {
                            pocketedcount++;
                            balls[i].tpocketed = true;
                            pocketedcolour = balls[i].colour;
                        }
                    }
                    else if (balls[i].getPosition().Y > tableRightEdge && balls[i].getPosition().X < 4 && balls[i].getPosition().X > -6) {
                        balls[i].xvel = 0;
                        balls[i].yvel = 0;
                        balls[i].setPosition(new Vector3(0, 1000 * (i + 1), 0));
                        if (!balls[i].pocketed && !balls[i].tpocketed) {
                            pocketedcount++;
                            balls[i].tpocketed = true;
                            pocketedcolour = balls[i].colour;
                        }
                    }
                    else if (balls[i].getPosition().Y < tableLeftEdge + 4 && balls[i].getPosition().X < tableBottomEdge + 4) {
                        balls[i].xvel = 0;
                        balls[i].yvel = 0;
                        balls[i].setPosition(new Vector3(0, 1000 * (i + 1), 0));
                        if (!balls[i].pocketed && !balls[i].tpocketed) {
                            pocketedcount++;
                            balls[i].tpocketed = true;
                            pocketedcolour = balls[i].colour;
                        }
                    }
                    else if (balls[i].getPosition().Y > tableRightEdge - 4 && balls[i].getPosition().X < tableBottomEdge + 4) {
                        balls[i].xvel = 0;
                        balls[i].yvel = 0;
                        balls[i].setPosition(new Vector3(0, 1000 * (i + 1), 0));
                        if (!balls[i].pocketed && !balls[i].tpocketed) {
                            pocketedcount++;
                            balls[i].tpocketed = true;
                            pocketedcolour = balls[i].colour;
                        }
                    }
                    else if (balls[i].getPosition().Y > tableRightEdge - 4 && balls[i].getPosition().X > tableTopEdge - 4) {
                        balls[i].xvel = 0;
                        balls[i].yvel = 0;
                        balls[i].setPosition(new Vector3(0, 1000 * (i + 1), 0));
                        if (!balls[i].pocketed && !balls[i].tpocketed) {
                            pocketedcount++;
                            balls[i].tpocketed = true;
                            pocketedcolour = balls[i].colour;
                        }
                    }
                    else {
                        if (balls[i].getPosition().Y < tableLeftEdge + 4 && balls[i].getPosition().X > tableTopEdge - 4) {
                            balls[i].xvel = 0;
                            balls[i].yvel = 0;
                            balls[i].setPosition(new Vector3(0, 1000 * (i + 1), 0));
                            if (!balls[i].pocketed && !balls[i].tpocketed) {
                                pocketedcount++;
                                balls[i].tpocketed = true;
                                pocketedcolour = balls[i].colour;
                            }
                        }
                        else {
                            // These are plain cushion bounces for a ball that matched no pocket
                            // zone. Each one reverses the velocity component that crossed an edge.
                            if (balls[i].getPosition().Y < tableLeftEdge) {
                                balls[i].yvel = -balls[i].yvel;
                                // Since yvel is already reversed, the new Y works out to 2 *
                                // tableLeftEdge - Y - yvel.
                                balls[i].setPosition(new Vector3(balls[i].getPosition().X, tableLeftEdge + (tableLeftEdge - (balls[i].getPosition().Y + balls[i].yvel)), balls[i].getPosition().Z));
                            }
                            if (balls[i].getPosition().Y > tableRightEdge) {
                                balls[i].yvel = -balls[i].yvel;
                                // The expression simplifies to Y + yvel, so the ball moves by its
                                // reversed velocity. The two X cases below reduce to X + xvel in
                                // the same way.
                                balls[i].setPosition(new Vector3(balls[i].getPosition().X, tableRightEdge - (tableRightEdge - (balls[i].getPosition().Y + balls[i].yvel)), balls[i].getPosition().Z));
                            }
                            if (balls[i].getPosition().X > tableTopEdge) {
                                balls[i].xvel = -balls[i].xvel;
                                balls[i].setPosition(new Vector3(tableTopEdge - (tableTopEdge - (balls[i].getPosition().X + balls[i].xvel)), balls[i].getPosition().Y, balls[i].getPosition().Z));
                            }
                            if (balls[i].getPosition().X < tableBottomEdge) {
                                balls[i].xvel = -balls[i].xvel;
                                balls[i].setPosition(new Vector3(tableBottomEdge - (tableBottomEdge - (balls[i].getPosition().X + balls[i].xvel)), balls[i].getPosition().Y, balls[i].getPosition().Z));
                            }
                        }

                        // Collisions are checked only for a ball that matched no pocket zone. The
                        // same pair can be resolved twice in one pass, once from each ball's side,
                        // if it still overlaps.
                        for (int j = 0; j < balls.Count; j++) {
                            if (i != j) {
                                dx = balls[j].getPosition().X - balls[i].getPosition().X;
                                dy = balls[j].getPosition().Y - balls[i].getPosition().Y;
                                dist = (float)Math.Sqrt((dx * dx) + (dy * dy));
                                if (dist < ballDiameter) {
                                    ballCollidesilent(i, j);
                                }
                            }
                        }

                    }

                    // Friction runs once per step for every moving ball, including balls that were
                    // just pocketed and had their velocity set to zero.
                    balls[i].xvel *= friction;
                    balls[i].yvel *= friction;

                    // The cutoff stops endless tiny motion. For example, 0.04 + 0.005 = 0.045 is
                    // below 0.05, so both components become 0.
                    if ((Math.Abs(balls[i].xvel) + Math.Abs(balls[i].yvel)) < 0.05) {
                        balls[i].xvel = 0;
                        balls[i].yvel = 0;
                    }

                    balls[i].Update();
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any other ball's centre is closer than ballDiameter to the cue
        /// ball's centre. It checks the plane only and ignores Z. The fields dx, dy and dist are
        /// overwritten along the way.
        /// </summary>
        private bool cueballcollide() {
            for (int i = 0; i < balls.Count; i++) {

                if (i != 0) {
                    dx = balls[i].getPosition().X - balls[0].getPosition().X;
                    dy = balls[i].getPosition().Y - balls[0].getPosition().Y;
                    dist = (float)Math.Sqrt((dx * dx) + (dy * dy));
                    if (dist < ballDiameter) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A player with no ball of their colour left on the table is put on the black (both
        /// required colours BLACK), as the computer's aim does for itself, so the end-of-shot rules let
        /// a clean black win.
        /// </summary>
        private void onTheBlack(ref int reqcolour1, ref int reqcolour2) {
            // Starts at 1 to skip the cue ball, and tests only reqcolour1. A single unpocketed
            // ball of that colour leaves both values unchanged.
            for (int i = 1; i < balls.Count; i++) {
                if (balls[i].colour == reqcolour1 && balls[i].pocketed == false) {
                    return;
                }
            }
            // Both are set because the checks elsewhere accept a ball matching either required
            // colour.
            reqcolour1 = BLACK;
            reqcolour2 = BLACK;
        }

        /// <summary>
        /// Resets the per-shot pocket record that setPocketed builds up during moveBalls.
        /// </summary>
        private void clearPocketed() {
            pktcount = 0;
            redPocketed = false;
            yellowPocketed = false;
            blackPocketed = false;
            whitePocketed = false;
        }

        /// <summary>
        /// Sets the pocketed flag of the colour. pktcount counts
        /// every call, including any other colour.
        /// </summary>
        private void setPocketed(int colour) {
            pktcount++;
            if (colour == RED) { redPocketed = true; }
            if (colour == YELLOW) { yellowPocketed = true; }
            if (colour == BLACK) { blackPocketed = true; }
            if (colour == WHITE) { whitePocketed = true; }
        }

        /// <summary>
        /// Does the real physics step for every ball not flagged offtable: pocket zones, cushion
        /// bounces with sound, collisions with sound, friction, and crediting players when a ball
        /// falls below the table.
        /// </summary>
        private void moveBalls() {
            float corner;
            float speedmag;

            for (int i = 0; i < balls.Count; i++) {

                // A ball that is offtable gets no movement and no Update call at all.
                if (!balls[i].offtable) {
                    if (balls[i].getPosition().Y < tableLeftEdge && balls[i].getPosition().X < 4 && balls[i].getPosition().X > -6) {
                        // In the middle pocket zones, Z becomes Z * (1 + 2 * 10). A ball at -1.2
                        // goes to -25.2, which passes the -6 test below in the same call.
                        corner = 10f;
                        balls[i].setPosition(new Vector3(balls[i].getPosition().X, balls[i].getPosition().Y, balls[i].getPosition().Z + ((balls[i].getPosition().Z) * ((corner / 1f))) * 2));
                        balls[i].pocketed = true;
                        setPocketed(balls[i].colour);
                    }
                    else if (balls[i].getPosition().Y > tableRightEdge && balls[i].getPosition().X < 4 && balls[i].getPosition().X > -6) {
                        corner = 10f;
                        balls[i].setPosition(new Vector3(balls[i].getPosition().X, balls[i].getPosition().Y, balls[i].getPosition().Z + ((balls[i].getPosition().Z) * ((corner / 1f))) * 2));
                        balls[i].pocketed = true;
                        setPocketed(balls[i].colour);
                    }
                    else if (balls[i].getPosition().Y < tableLeftEdge + 4 && balls[i].getPosition().X < tableBottomEdge + 4) {
                        // In the corner zones, the Z factor is much smaller. With corner = 10 and
                        // Z = -1.2, Z becomes -1.2 * 1.2 = -1.44. A ball still in the zone on a
                        // later call runs this branch again, and setPocketed is called again each
                        // time, until Z drops past -6.
                        corner = 10f - balls[i].xvel + balls[i].yvel;
                        balls[i].yvel = (balls[i].getPosition().Y - (tableLeftEdge - 8)) / (((balls[i].getPosition().Y) + (tableLeftEdge - 8)) / corner / 3);
                        balls[i].xvel = (balls[i].getPosition().X - (tableBottomEdge - 8)) / (((balls[i].getPosition().X) + (tableBottomEdge - 8)) / corner / 3);
                        balls[i].setPosition(new Vector3(balls[i].getPosition().X, balls[i].getPosition().Y, balls[i].getPosition().Z + ((balls[i].getPosition().Z) * ((corner / 100f))) * 2));
                        balls[i].pocketed = true;
                        setPocketed(balls[i].colour);
                    }
                    else if (balls[i].getPosition().Y > tableRightEdge - 4 && balls[i].getPosition().X < tableBottomEdge + 4) {
                        corner = 6f - balls[i].xvel + balls[i].yvel;
                        // This sets yvel so the ball moves toward Y = tableRightEdge + 8. The xvel
                        // line below moves it toward X = tableBottomEdge - 8. Each component is
                        // the remaining distance divided by corner.
                        balls[i].yvel = (tableRightEdge + 8 - balls[i].getPosition().Y) / corner;
                        balls[i].xvel = 0-((balls[i].getPosition().X - (tableBottomEdge - 8)) / corner);
                        balls[i].setPosition(new Vector3(balls[i].getPosition().X, balls[i].getPosition().Y, balls[i].getPosition().Z + ((balls[i].getPosition().Z) * ((corner / 50f))) * 2));
                        balls[i].pocketed = true;
                        setPocketed(balls[i].colour);
                    }
                    else if (balls[i].getPosition().Y > tableRightEdge - 4 && balls[i].getPosition().X > tableTopEdge - 4) {
                        corner = 6f - balls[i].xvel + balls[i].yvel;
                        balls[i].yvel = (tableRightEdge + 8 - balls[i].getPosition().Y) / corner;
                        balls[i].xvel = (tableTopEdge + 8 - balls[i].getPosition().X) / corner;
                        balls[i].setPosition(new Vector3(balls[i].getPosition().X, balls[i].getPosition().Y, balls[i].getPosition().Z + ((balls[i].getPosition().Z) * ((corner / 50f))) * 2));
                        balls[i].pocketed = true;
                        setPocketed(balls[i].colour);
                    }
                    else {

                        // This is the last corner zone. It is tested before the cushion code so a
                        // ball near this corner is pocketed instead of bounced.
                        if (balls[i].getPosition().Y < tableLeftEdge + 4 && balls[i].getPosition().X > tableTopEdge - 4) {
                            corner = 6f - balls[i].xvel + 6f - balls[i].yvel;
                            balls[i].yvel = 0 - ((balls[i].getPosition().Y - (tableLeftEdge - 8)) / corner);
                            balls[i].xvel = (tableTopEdge + 8 - balls[i].getPosition().X) / corner;
                            balls[i].setPosition(new Vector3(balls[i].getPosition().X, balls[i].getPosition().Y, balls[i].getPosition().Z + ((balls[i].getPosition().Z) * ((corner / 50f))) * 2));
                            balls[i].pocketed = true;
                            setPocketed(balls[i].colour);
                        }
                        else if (!balls[i].pocketed && (balls[i].xvel != 0 || balls[i].yvel != 0)) {
                            // The volume grows with speed and is capped at 1. For example, xvel 3
                            // and yvel -4 give 7 / 10 = 0.7.
                            speedmag = (Math.Abs(balls[i].xvel) + Math.Abs(balls[i].yvel)) / 10;
                            if (speedmag > 1) { speedmag = 1; }
                            if (balls[i].getPosition().Y < tableLeftEdge) {
                                ballCushion.Play(speedmag, 0.0f, 0.0f);
                                balls[i].yvel = -balls[i].yvel;
                                balls[i].setPosition(new Vector3(balls[i].getPosition().X, tableLeftEdge + (tableLeftEdge - (balls[i].getPosition().Y + balls[i].yvel)), balls[i].getPosition().Z));
                            }
                            if (balls[i].getPosition().Y > tableRightEdge) {
                                ballCushion.Play(speedmag, 0.0f, 0.0f);
                                balls[i].yvel = -balls[i].yvel;
                                balls[i].setPosition(new Vector3(balls[i].getPosition().X, tableRightEdge - (tableRightEdge - (balls[i].getPosition().Y + balls[i].yvel)), balls[i].getPosition().Z));
                            }
                            if (balls[i].getPosition().X > tableTopEdge) {
                                ballCushion.Play(speedmag, 0.0f, 0.0f);
                                balls[i].xvel = -balls[i].xvel;
                                balls[i].setPosition(new Vector3(tableTopEdge - (tableTopEdge - (balls[i].getPosition().X + balls[i].xvel)), balls[i].getPosition().Y, balls[i].getPosition().Z));
                            }
                            if (balls[i].getPosition().X < tableBottomEdge) {
                                ballCushion.Play(speedmag, 0.0f, 0.0f);
                                balls[i].xvel = -balls[i].xvel;
                                balls[i].setPosition(new Vector3(tableBottomEdge - (tableBottomEdge - (balls[i].getPosition().X + balls[i].xvel)), balls[i].getPosition().Y, balls[i].getPosition().Z));
                            }
                        }

                        for (int j = 0; j < balls.Count; j++) {

                            // Only balls whose Z is exactly -1.2 collide. Pocketing changes Z, so
                            // a sinking or parked ball passes through the others. Bounces and
                            // collisions keep Z as it is, so the exact comparison keeps holding on
                            // the table.
                            if (i != j && balls[i].getPosition().Z == -1.2f && balls[j].getPosition().Z == -1.2f) {
                                dx = balls[j].getPosition().X - balls[i].getPosition().X;
                                dy = balls[j].getPosition().Y - balls[i].getPosition().Y;
                                dist = (float)Math.Sqrt((dx * dx) + (dy * dy));
                                if (dist < ballDiameter) {
                                    // Each touching pair is resolved from both sides, as i and as
                                    // j, so the same contact can play the sound twice.
                                    ballCollide(i, j);
                                    if (i == 0 || j == 0) {
                                        // NONE marks that nothing has been hit yet, so only
                                        // the colour of the first ball the cue ball touches this
                                        // shot is recorded.
                                        if (firstballhit == NONE) {
                                            if (i == 0) {
                                                firstballhit = balls[j].colour;
                                            }
                                            else {
                                                firstballhit = balls[i].colour;
                                            }
                                        }
                                    }
                                }
                            }
                        }


                    }

                    // Friction scales both components every step. Since the same factor applies to
                    // both, the ball keeps its direction while it slows.
                    balls[i].xvel *= friction;
                    balls[i].yvel *= friction;

                    if ((Math.Abs(balls[i].xvel) + Math.Abs(balls[i].yvel)) < 0.05) {
                        balls[i].xvel = 0;
                        balls[i].yvel = 0;
                    }

                    // Falling below -6 is where a pocketed ball is scored and then parked.
                    if (balls[i].getPosition().Z < -6) {
                        // The guard makes scoring happen once. After parking, Z is -1000 * (i +
                        // 1), which is -1000 or lower even for i = 0, so a later pass skips the
                        // sound and the count.
                        if (balls[i].getPosition().Z > -1000) {
                            ballPocket.Play();
                            // The ball is credited to the shooter if it is one of their colours,
                            // and otherwise to the opponent if it is one of theirs. A colour in
                            // neither pair is not counted.
                            if (currentPlayer == 1) {
                                if (balls[i].colour == p1reqcolour1 || balls[i].colour == p1reqcolour2) {
                                    p1potted++;
                                }
                                else {
                                    if (balls[i].colour == p2reqcolour1 || balls[i].colour == p2reqcolour2) {
                                        p2potted++;
                                    }
                                }
                            }
                            if (currentPlayer == 2) {
                                if (balls[i].colour == p2reqcolour1 || balls[i].colour == p2reqcolour2) {
                                    p2potted++;
                                }
                                else {
                                    if (balls[i].colour == p1reqcolour1 || balls[i].colour == p1reqcolour2) {
                                        p1potted++;
                                    }
                                }
                            }
                        }
                        balls[i].xvel = 0;
                        balls[i].yvel = 0;
                        // A parked ball gets a distinct, far-off position for each index, below
                        // the table.
                        balls[i].setPosition(new Vector3(1000 * (i + 1), 1000 * (i + 1), (-1000 * (i + 1))));
                    }
                    balls[i].Update();
                }
            }
        }

        /// <summary>
        /// Resolves a contact between two balls: it plays a clack scaled by their combined speed,
        /// pushes them apart so they just touch, then swaps the velocity components along the line
        /// between their centres.
        /// </summary>
        private void ballCollide(int ball1, int ball2) {
            float speedmag = 0;
            // For example, speeds adding up to 12 give 1.2, which is capped at a volume of 1.
            speedmag = Math.Abs(balls[ball1].xvel) + Math.Abs(balls[ball1].yvel) + Math.Abs(balls[ball2].xvel) + Math.Abs(balls[ball2].yvel);
            speedmag = speedmag / 10;
            if (speedmag > 1) {
                speedmag = 1;
            }
            // The sound plays only if at least one ball is moving, so two resting balls that
            // overlap are separated without a click.
            if (balls[ball1].xvel != 0 || balls[ball1].yvel != 0 || balls[ball2].xvel != 0 || balls[ball2].yvel != 0) {
                ballClack.Play(speedmag, 0.0f, 0.0f);
            }
            //ok - now set the balls so they are touching
            float x1 = balls[ball1].getPosition().X;
            float y1 = balls[ball1].getPosition().Y;
            float dx1 = balls[ball2].getPosition().X - x1;
            float dy1 = balls[ball2].getPosition().Y - y1;
            float distn = (float)Math.Sqrt((dx1 * dx1) + (dy1 * dy1));
            float r = ballDiameter / 2;
            // (x2, y2) is the unit vector from ball1 toward ball2, and it serves as the contact
            // normal.
            float x2 = dx1 / distn;
            float y2 = dy1 / distn;

            // Both balls are placed r away from their midpoint along the normal. For example,
            // centres at (0, 0) and (1.5, 0) with diameter 2 move to -0.25 and 1.75, exactly one
            // diameter apart.
            float xcenter = (x1 + balls[ball2].getPosition().X) / 2;
            float ycenter = (y1 + balls[ball2].getPosition().Y) / 2;
            balls[ball1].setPosition((new Vector3(xcenter - (x2 * r), ycenter - (y2 * r), balls[ball1].getPosition().Z)));
            balls[ball2].setPosition((new Vector3(xcenter + (x2 * r), ycenter + (y2 * r), balls[ball2].getPosition().Z)));
            //collision code 
            float v_collision = (balls[ball1].xvel - balls[ball2].xvel) * x2 + (balls[ball1].yvel - balls[ball2].yvel) * y2;

            // The difference in the balls' speeds along the normal is taken from ball1 and given
            // to ball2, which swaps their normal components for equal masses and keeps the
            // sideways ones. For example, ball1 at (2, 0) striking a resting ball2 along x ends
            // with ball1 at (0, 0) and ball2 at (2, 0).
            float v_collisionx = v_collision * x2;
            float v_collisiony = v_collision * y2;

            balls[ball1].xvel -= v_collisionx;
            balls[ball1].yvel -= v_collisiony;
            balls[ball2].xvel += v_collisionx;
            balls[ball2].yvel += v_collisiony;
        }

        //copy of ballCollide without the collision sound
        private void ballCollidesilent(int ball1, int ball2) {
            //ok - now set the balls so they are touching
            float x1 = balls[ball1].getPosition().X;
            // Called from moveTBalls. The placement and velocity exchange match ballCollide step
            // for step, so a change to one needs the same change in the other.
            float y1 = balls[ball1].getPosition().Y;
            float dx1 = balls[ball2].getPosition().X - x1;
            float dy1 = balls[ball2].getPosition().Y - y1;
            float distn = (float)Math.Sqrt((dx1 * dx1) + (dy1 * dy1));
            float r = ballDiameter / 2;
            float x2 = dx1 / distn;
            float y2 = dy1 / distn;

            float xcenter = (x1 + balls[ball2].getPosition().X) / 2;
            float ycenter = (y1 + balls[ball2].getPosition().Y) / 2;
            balls[ball1].setPosition((new Vector3(xcenter - (x2 * r), ycenter - (y2 * r), balls[ball1].getPosition().Z)));
            balls[ball2].setPosition((new Vector3(xcenter + (x2 * r), ycenter + (y2 * r), balls[ball2].getPosition().Z)));
            //collision code 
            float v_collision = (balls[ball1].xvel - balls[ball2].xvel) * x2 + (balls[ball1].yvel - balls[ball2].yvel) * y2;

            float v_collisionx = v_collision * x2;
            float v_collisiony = v_collision * y2;

            balls[ball1].xvel -= v_collisionx;
            balls[ball1].yvel -= v_collisiony;
            balls[ball2].xvel += v_collisionx;
            balls[ball2].yvel += v_collisiony;
        }

        /// <summary>
        /// popupmsgTimeout and popupmsgmaxtime both start at the given timeout, so popupmsgmaxtime
        /// keeps the full duration that was set.
        /// </summary>
        public void popupMsg(string msg, int timeout) {
            popupmsgString = msg;
            popupmsgTimeout = timeout;
            popupmsgmaxtime = popupmsgTimeout;
        }
    }
}
