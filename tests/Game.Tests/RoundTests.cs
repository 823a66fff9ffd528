/*
 * Play-mode tests for the round in scene 2 and for the path-finding grid. StartRound loads scene 2
 * and switches off the named robots between two frames, so only the remaining robots take part.
 * The round tests cover the countdown and reward panel, looting and escaping, police shooting and
 * wall breaking, touch controls, camera modes and overlays, field of view, and ray perception.
 * PathFindingTests check Heap ordering, the maze built from LoadMap data, and Unit paths over the
 * Grid.
 */
using System.Collections.Generic;
using System.Linq;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RoundTests
    {
        /// <summary>Scene 2 loaded from the lobby, with the robots named here taken out of play before it starts.</summary>
        static UIManager StartRound(params string[] leftOut)
        {
            // The first frame creates scene 2's objects so World.Find can reach them, and the
            // second frame runs with the named robots already inactive.
            SceneManager.LoadScene(2);
            EngineHost.Frame();
            foreach (string name in leftOut) World.Find(name).SetActive(false);
            EngineHost.Frame();
            return Object.FindObjectOfType<UIManager>();
        }

        static void RoundWithoutServer(params string[] leftOut)
        {
            // Without a server, scene 0 is started and the round then runs with no server traffic.
            World.NoServer();
            World.Start(0);
            StartRound(leftOut);
        }

        static MyRobort Robot(string name) { return World.Find<MyRobort>(name); }

        static MyRobort[] Runners() { return new[] { "Runner1", "Runner2", "Runner3" }.Select(Robot).ToArray(); }

        /// <summary>
        /// Gets the Status text of every InfoPannel row. The tests look for "Escaped" and "Catched"
        /// in it and expect one row per runner in play.
        /// </summary>
        static string[] RowStatuses()
        {
            return World.Find("InfoPannel").GetComponentsInChildren<Text>().Where(t => t.name == "Status").Select(t => t.text).ToArray();
        }

        [Fact]
        public void RoundCountsDownPlaysToTheRewardPanelAndSendsTheEscapedCoins()
        {
            using var server = new GameServer();
            World.RegisterIntoLobby();
            UIManager ui = StartRound();
            // The canvas is halved so that the later check proves escaped rows are created at unit
            // local scale whatever the parent scale is.
            World.Find("Canvas").transform.localScale = Vector3.one * 0.5f;

            Assert.Equal(3, RowStatuses().Length);
            Text count = World.Find<Text>("Count");
            var shown = new List<string>();
            // Each new countdown text is recorded until the Count object is destroyed, which
            // Unity's null check !count detects. The expected sequence is 3, 2, 1, 0, START.
            World.RunUntil(() => { if (!shown.Contains(count.text)) shown.Add(count.text); return !count; }, 10, "START");
            Assert.Equal(new[] { "3", "2", "1", "0", "START" }, shown);
            Assert.All(Object.FindObjectsOfType<MyRobort>(), r => Assert.False(r.isGameOver));
            World.RunUntil(() => Robot("Runner1").isPlayer, 10, "a runner handed to the player");
            World.RunUntil(() => World.Find("RewardPannel").activeSelf, 130, "the reward panel");
            Assert.All(EngineHost.FindAll("EscapedRow(Clone)"), row => Assert.Equal(Vector3.one, row.transform.localScale));

            MyRobort[] runners = Runners();
            // escapedCoins adds up the pockets of escaped runners. CatchCount must equal the
            // number of runners that did not escape, so one escapee gives "2".
            int escapedCoins = runners.Where(r => r.isEscaped).Sum(r => r.myPocket);
            Assert.Equal(runners.Count(r => !r.isEscaped).ToString(), World.TextOf("CatchCount"));
            World.RunUntil(() => World.TextOf("TotalCoins") == escapedCoins.ToString(), 30, "the coin count");
            World.RunUntil(() => World.Logged("Success"), 20, "the gold on the server");
            // The server total must be the starting 10000 plus the escaped coins; for example, 50
            // escaped coins give 10050.
            Assert.Equal(10000 + escapedCoins, server.Coins());

            World.Click("Lobby");
            World.Run(0.1f);
            Assert.Equal(1, EngineHost.ActiveScene);
        }

        [Fact]
        public void RunnersLootEveryBoxThenEscapeThroughTheExit()
        {
            // With the police removed, no runner can be caught, so looting and escaping can be
            // checked on their own.
            RoundWithoutServer("Police");
            GameObject notice = World.Find("FoundTheKey");
            Vector3 exit = World.Find("Exit").transform.position;
            MyRobort[] runners = Runners();
            bool noticeShown = false, exitedFarAway = false;

            World.RunUntil(() =>
            {
                // Latches true if, in any frame, a runner has successfulExit set but is not yet
                // escaped while more than 3 units from the exit.
                exitedFarAway |= runners.Any(r => r.successfulExit && !r.isEscaped && Vector3.Distance(r.transform.position, exit) > 3);
                // The |= keeps a notice shown in any earlier frame. The loop ends only once the
                // notice has been seen and two rows read Escaped.
                return (noticeShown |= notice.activeSelf) && RowStatuses().Count(s => s == "Escaped") == 2;
            }, 120, "two runners to escape");
            Assert.False(exitedFarAway);

            Assert.All(GameObject.FindGameObjectsWithTag("tresure_box"), b => Assert.True(b.GetComponent<TresureBox>().isDone));
            // Every box must be done, the runners' pockets must total 150, each box's nested child
            // must be shown, and every runner holding coins must display "N (coins)".
            Assert.Equal(150, runners.Sum(r => r.myPocket));
            Assert.All(GameObject.FindGameObjectsWithTag("tresure_box"), b => Assert.True(b.transform.GetChild(0).GetChild(0).gameObject.activeSelf));
            Assert.All(runners.Where(r => r.myPocket > 0), r => Assert.Contains(r.myPocket + " (coins)", r.myinfo.GetComponentsInChildren<Text>().Select(t => t.text)));
        }

        [Fact]
        public void PoliceShootsARunnerInViewAndBreaksAWallItKeepsTouching()
        {
            // Only Runner2 stays in play with the police.
            RoundWithoutServer("Runner1", "Runner3");
            GameObject wall = World.Find("wall_19_10").transform.GetChild(0).gameObject;
            Transform police = World.Find("Police").transform;
            // The police moves to x 8.8, steps back to 7.5, then returns. The wall's child must
            // still exist 3.1 seconds after the return and be gone 0.4 seconds later, leaving a
            // WallEffect clone.
            police.position = new Vector3(8.8f, 1, 0.5f);
            World.Run(0.3f);
            police.position = new Vector3(7.5f, 1, 0.5f);
            World.Run(0.2f);
            police.position = new Vector3(8.8f, 1, 0.5f);

            World.Run(3.1f);
            Assert.True(wall);
            World.Run(0.4f);
            Assert.False(wall);
            Assert.NotEmpty(EngineHost.FindAll("WallEffect(Clone)"));

            // The shot is detected by an Explosion clone; a BulletCollision must then exist under
            // Bullets, and the one remaining row must read Catched within 5 seconds.
            World.RunUntil(() => EngineHost.FindAll("Explosion(Clone)").Length > 0, 120, "a shot");
            Assert.NotEmpty(World.Find("Bullets").GetComponentsInChildren<BulletCollision>());
            World.RunUntil(() => RowStatuses().Single() == "Catched", 5, "the runner to be caught");
            Assert.True(Robot("Runner2").isGameOver);
        }

        [Fact]
        public void JoystickMovesTheControlledRunnerFireButtonPassesWallsAndJumpLifts()
        {
            RoundWithoutServer("Police", "Runner2", "Runner3");
            MyRobort runner = Robot("Runner1");
            World.RunUntil(() => runner.isPlayer, 15, "control of the runner");
            Vector3 start = runner.transform.position;

            // One second of full right input is followed by one second at rest. MovePoint must end
            // more than 5 units right of the start and the runner more than 4.
            TCKInput.SetAxis("Joystick", new Vector2(1, 0));
            World.Run(1);
            TCKInput.SetAxis("Joystick", Vector2.zero);
            World.Run(1);
            Assert.True(World.Find("MovePoint").transform.position.x > start.x + 5);
            Assert.True(runner.transform.position.x > start.x + 4);

            // fireBtn must set the animator flag and chkCanIThroughWall. MovePoint is then put
            // past wall_10_10, whose pivot must turn to 90 degrees in y within 5 seconds.
            TCKInput.PressAction("fireBtn");
            World.Run(0.1f);
            Assert.True(World.Find<Animator>("FireBtn").GetBool("actionOn"));
            Assert.True(runner.chkCanIThroughWall);
            Transform pivot = World.Find("wall_10_10").transform;
            World.Find("MovePoint").transform.position = new Vector3(-0.3f, 0.5f, 0.5f);
            World.RunUntil(() => Mathf.Abs(pivot.eulerAngles.y - 90) < 0.1f, 5, "the wall to turn");

            // One frame after Jump, the rigidbody must be moving upward faster than 5, and SoundM
            // source 1 must be playing.
            World.Click("Jump");
            EngineHost.Frame();
            Assert.True(runner.GetComponent<Rigidbody>().velocity.y > 5);
            Assert.True(Object.FindObjectOfType<SoundM>().audioSources[1].isPlaying);
        }

        [Fact]
        public void CamerasSwitchViewCyclesRobotsWallsFadeNearTheCameraAndTheOverlaysFade()
        {
            RoundWithoutServer();
            CameraController cc = Object.FindObjectOfType<CameraController>();
            World.RunUntil(() => Robot("Runner1").isPlayer, 15, "control of the runner");

            // Key 2 selects SubLeft, and the Camera4 and Camera1 buttons select SubBack and Main.
            Input.PressKey(KeyCode.Alpha2);
            World.Run(0.1f);
            Assert.Equal("SubLeft", cc.currentCamera.name);
            World.Click("Camera4");
            Assert.Equal("SubBack", cc.currentCamera.name);
            World.Click("Camera1");
            Assert.Equal("Main", cc.currentCamera.name);

            // After 1.5 seconds the main camera must sit at cc.height, the wall nearest to it must
            // be faded to alpha 0.3, and Circle must be within 0.5 in x of Runner1.
            World.Run(1.5f);
            Vector3 cam = cc.currentCamera.transform.position;
            Assert.Equal(cc.height, cam.y, 0.01);
            Renderer near = GameObject.FindGameObjectsWithTag("wall").Select(w => w.GetComponent<Renderer>())
                .OrderBy(r => Vector3.Distance(r.transform.position, cam)).First();
            Assert.Equal(0.3, near.material.color.a, 0.001);
            Assert.Equal(Robot("Runner1").transform.position.x, World.Find("Circle").transform.position.x, 0.5);

            // Two ViewCamera clicks must pick two different targets and set height to 55, and
            // Circle then follows the new secondTarget.
            World.Click("ViewCamera");
            GameObject first = cc.secondTarget;
            World.Click("ViewCamera");
            Assert.NotNull(first);
            Assert.NotEqual(first, cc.secondTarget);
            Assert.Equal(55, cc.height);
            World.Run(0.1f);
            Assert.Equal(cc.secondTarget.transform.position.x, World.Find("Circle").transform.position.x, 0.5);

            // T must show the fade cover fully black after 0.5 seconds. G must hide it again and
            // leave the game over panel hidden.
            Input.PressKey(KeyCode.T);
            World.Run(0.5f);
            Assert.True(World.Find("FadeCover").activeSelf);
            Assert.Equal(1, World.Find<Image>("Black").color.a, 0.01);
            Input.PressKey(KeyCode.G);
            World.Run(0.5f);
            Assert.False(World.Find("FadeCover").activeSelf);
            Assert.False(World.Find("GameOverPanel").activeSelf);
        }

        [Fact]
        public void RunnersSeePoliceAndAPoliceHoldsItsWayAfterACatchARunnerStartingAsThePlayerPlaysAndAFlyingOneComesDown()
        {
            World.NoServer();
            World.Start(0);
            // The scene is loaded directly rather than through StartRound, so Runner1 is made the
            // player before the round starts.
            SceneManager.LoadScene(2);
            EngineHost.Frame();
            Robot("Runner1").isPlayer = true;
            MyRobort police = Robot("Police");
            // Runner2 and the police share x -2.5 and stand 2 apart in z. The police is turned 180
            // degrees about y so that it faces along -z toward Runner2, and after 0.6 seconds
            // Runner2's FieldOfView must list the police.
            World.Find("Runner2").transform.position = new Vector3(-2.5f, 1, 4.5f);
            police.transform.position = new Vector3(-2.5f, 1, 6.5f);
            police.transform.rotation = Quaternion.Euler(0, 180, 0);
            World.Run(0.6f);
            Assert.Contains(police.transform, World.Find<FieldOfView>("Runner2").policeMans);

            World.RunUntil(() => !police.isGameOver, 10, "START");
            // Runner3 is lifted to y 7 and must be below 5 by the end of the test.
            Robot("Runner3").transform.position = new Vector3(-2.5f, 7, -1.5f);
            World.RunUntil(() => Robot("Runner2").isGameOver, 10, "the police to catch Runner2");
            // For 30 frames after the catch, the police destination must never be (0, 1, 0).
            for (int f = 0; f < 30; f++)
            {
                EngineHost.Frame();
                Assert.NotEqual(new Vector3(0, 1, 0), police.destination);
            }
            Assert.True(Robot("Runner3").transform.position.y < 5);
            Assert.EndsWith("(m)", Robot("Runner1").myinfo.GetComponentsInChildren<Text>().First(t => t.name == "Distance").text);
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void RayPerceptionReportsTaggedHitsAndTheirDistance()
        {
            RoundWithoutServer();
            MyRayPerception eyes = World.Find<MyRayPerception>("Runner1");
            string[] tags = { "wall", "tresure_box" };

            // For each ray, the asserts read one slot per tag, then a slot that is 1 on a miss,
            // then a distance value. The first ray hits a wall at 0.605.
            List<float> seen = eyes.Perceive(10, new float[] { 0, 180 }, tags, 0, 0).ToList();
            // With range 1, the 180 degree ray finds nothing, so its slots read 0, 0, 1, 0.
            List<float> missed = eyes.Perceive(1, new float[] { 180 }, tags, 0, 0);

            Assert.Equal(new float[] { 1, 0, 0 }, seen.Take(3));
            Assert.Equal(0.605, seen[3], 0.001);
            Assert.Equal(new float[] { 1, 0, 0 }, seen.Skip(4).Take(3));
            Assert.Equal(0.205, seen[7], 0.001);
            Assert.Equal(new float[] { 0, 0, 1, 0 }, missed);
            // PerceiveVect returns one point per ray, and the point for the first ray has x 0.05.
            List<Vector3> points = eyes.PerceiveVect(10, new float[] { 0, 180 }, tags, 0, 0);
            Assert.Equal(2, points.Count);
            Assert.Equal(0.05, points[0].x, 0.001);
        }
    }

    public class PathFindingTests
    {
        static Grid BuiltGrid()
        {
            World.NoServer();
            // Starting in scene 2 and running one frame is enough for the grid to be built from
            // the map.
            World.Start(2);
            EngineHost.Frame();
            return Object.FindObjectOfType<Grid>();
        }

        [Fact]
        public void HeapHandsOutTheLowestCostFirstWithHCostBreakingTies()
        {
            var heap = new Heap<Node>(5);
            // The fCost (gCost plus hCost) of the pairs is 40, 30, 25, 30 and 41. The expected
            // order lists each pair's first value: 25 comes first, and in the 30 tie the lower
            // hCost (20 against 25) comes before the other.
            int[][] costs = { new[] { 30, 10 }, new[] { 10, 20 }, new[] { 20, 5 }, new[] { 5, 25 }, new[] { 40, 1 } };
            foreach (int[] c in costs)
                heap.Add(new Node(true, Vector3.zero, c[0], c[1], false) { gCost = c[0], hCost = c[1] });

            var order = new List<int>();
            while (heap.Count > 0) order.Add(heap.RemoveFirst().gridX);

            Assert.Equal(new[] { 20, 10, 5, 30, 40 }, order);
        }

        [Fact]
        public void MazeHasAWallForEachWallCellOfTheMapData()
        {
            Grid grid = BuiltGrid();
            int[,] data = Object.FindObjectOfType<LoadMap>().processedData;

            // The map must be 20 by 20 (400 cells), with one wall-tagged object per cell equal to
            // 1 and a walkable node exactly where the data is 0.
            int wallCells = data.Cast<int>().Count(v => v == 1);
            Assert.Equal(wallCells, GameObject.FindGameObjectsWithTag("wall").Length);
            Assert.Equal(400, data.Length);
            for (int x = 0; x < 20; x++)
                for (int y = 0; y < 20; y++)
                    Assert.Equal(data[x, y] == 0, grid.grid[x, y].walkable);
            // The wall tag sits on the first child of each wall object, not on the named object
            // itself.
            Assert.Equal("wall", World.Find("wall_10_4").transform.GetChild(0).tag);
        }

        [Fact]
        public void PathGoesAroundTheWallAndAWalledInCellHasNone()
        {
            Grid grid = BuiltGrid();
            Unit unit = World.Find<Unit>("Runner1");
            var from = new Vector3(-2.5f, 1, 0.5f);
            var to = new Vector3(3.5f, 1, 0.5f);

            // The straight distance is 6 units, yet the path must have more than 10 points, all on
            // walkable nodes, and must end at the target's x.
            List<Vector3> path = unit.FindPath(from, to);

            Assert.NotNull(path);
            Assert.All(path, p => Assert.True(grid.GetNodeFromWorldPosition(p).walkable));
            Assert.True(path.Count > 10);
            Assert.Equal(to.x, path.Last().x, 0.001);
            // A walled-in target gives a null path, and MoveTowardTarget must report false for
            // (0.5, 1, 0.5).
            Assert.Null(unit.FindPath(from, new Vector3(-6.5f, 1, -6.5f)));
            Assert.False(unit.MoveTowardTarget(new Vector3(0.5f, 1, 0.5f)));
        }
    }
}
