/*
 * Runs the library and scene utilities on their own, without the game scene. Each test builds
 * GameObjects by hand, adds components through Make so private fields are set before the component
 * wakes, advances time with Frames and asserts on the values that moved. Tween supplies the field
 * set shared by the tweener types, with a linear curve so that a value at a given frame is simply
 * the elapsed fraction between from and to. The assertions read 30 frames as half a second, so
 * frame counts below are converted at 60 per second. Each engine test returns at once when
 * Isolation.Isolated(this) is true.
 */
using UnityEngine;
using UnityEngine.UI;
using Valratra.Games.ZigZag;
using Valratra.Sound;
using Valratra.UI;
using Valratra.Utils;
using static Tests.Session;

namespace Tests
{
    /// <summary>The studio library and the scene utilities, on the engine alone.</summary>
    public class LibraryTests
    {
        /// <summary>A component made on an inactive object, its fields set, then woken as a scene would.</summary>
        private static T Make<T>(GameObject go, params object[] fields) where T : Component
        {
            // The object is switched off first so that Unity defers Awake and OnEnable of the new
            // component until it is switched back on, by which time the fields are set; the
            // previous active state is then restored, so a component made on an inactive object
            // stays asleep until the test activates it.
            bool active = go.activeSelf;
            go.SetActive(false);
            T component = go.AddComponent<T>();
            // fields holds name and value pairs: index 0 is a field name, index 1 its value, and
            // so on; an odd count reads past the end and throws.
            for (int i = 0; i < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
            go.SetActive(active);
            return component;
        }

        private static void Frames(int count) => Player.Program.Frames(count);

        /// <summary>
        /// The linear curve from (0,0) to (1,1) makes eased progress equal elapsed progress, so a
        /// 1-second tween from 0 to 1 is at 0.5 after 30 frames.
        /// </summary>
        private static object[] Tween(TweenerTags tag, float duration, object from, object to, float delay = 0, bool loop = false) =>
            new[] { "_tag", tag, "_duration", duration, "_delay", delay, "_loop", loop, "_animationCurve", AnimationCurve.Linear(0, 0, 1, 1), "_from", from, "_to", to };

        [Fact]
        public void TweenerPlaysAfterItsDelayThenCallsBack()
        {
            if (Isolation.Isolated(this)) return;
            var go = new GameObject("Fade", typeof(RectTransform));
            Image image = go.AddComponent<Image>();
            // Half a second of delay, then one second from alpha 0 to 1: alpha stays 0 through
            // frame 30, is halfway at frame 60, and by frame 91 the tween is past 1.5 seconds,
            // done and has called back once.
            var tween = Make<TweenerGraphicAlfa>(go, Tween(TweenerTags.CUSTOM_1, 1f, 0f, 1f, delay: 0.5f));
            int done = 0;
            tween.Play(() => done++);
            Frames(30);
            Assert.Equal(0f, image.color.a, 3);
            Frames(30);
            Assert.Equal(0.5f, image.color.a, 1);
            Frames(31);
            Assert.Equal(1f, image.color.a);
            Assert.Equal(1, done);
            // Stop puts the value back to from, End jumps to to and ResetToFrom returns to from,
            // each at once without waiting for frames.
            tween.Stop();
            Assert.Equal(0f, image.color.a);
            tween.End();
            Assert.Equal(1f, image.color.a);
            tween.ResetToFrom();
            Assert.Equal(0f, image.color.a);
        }

        [Fact]
        public void LoopingTweenerStartsOverAndAlwaysPlaysOnEnable()
        {
            if (Isolation.Isolated(this)) return;
            var go = new GameObject("Loop", typeof(RectTransform));
            Image image = go.AddComponent<Image>();
            go.SetActive(false);
            // The ALWAYS tag makes the tweener start by itself when the object is enabled, so no
            // Play call is needed.
            Make<TweenerGraphicAlfa>(go, Tween(TweenerTags.ALWAYS, 1f, 0f, 1f, loop: true));
            go.SetActive(true);
            // 75 frames are 1.25 seconds: one full loop plus a quarter, so alpha is back near
            // 0.25.
            Frames(75);
            Assert.Equal(0.25f, image.color.a, 1);
            go.SetActive(false);
            // Re-enabling starts the loop over from 0 instead of carrying on: 30 frames give 0.5,
            // not the 0.75 a continued loop would reach.
            go.SetActive(true);
            Frames(30);
            Assert.Equal(0.5f, image.color.a, 1);
        }

        [Fact]
        public void TweenerAnimatorCallsBackOnceAllTweenersOfTheTagAreDone()
        {
            if (Isolation.Isolated(this)) return;
            var root = new GameObject("Animated");
            root.SetActive(false);
            var child = new GameObject("Child");
            child.transform.SetParent(root.transform);
            // PANEL_OPEN has a 0.5-second scale on the root and a 1-second move on the child; the
            // disabled 5-second rotation is not waited for, since the callback comes by frame 65.
            Make<TweenerScale>(root, Tween(TweenerTags.PANEL_OPEN, 0.5f, Vector3.one, Vector3.zero));
            Make<TweenerPositionLocal>(child, Tween(TweenerTags.PANEL_OPEN, 1f, Vector3.zero, Vector3.up));
            Make<TweenerRotation>(child, Tween(TweenerTags.PANEL_OPEN, 5f, Vector3.zero, Vector3.up)).enabled = false;
            Make<TweenerRotation>(child, Tween(TweenerTags.PANEL_CLOSE, 0.25f, Vector3.zero, Vector3.up));
            var animator = Make<TweenerAnimator>(root);
            root.SetActive(true);
            int done = 0;
            animator.Play(TweenerTags.PANEL_OPEN, () => done++);
            // 40 frames are about 0.67 seconds: the scale is done but the child's move is not, so
            // no callback yet; at 65 frames, just past 1 second, both are done.
            Frames(40);
            Assert.Equal(0, done);
            Frames(25);
            Assert.Equal(1, done);
            Assert.Equal(Vector3.up, child.transform.localPosition);
            // No tweener carries ACTIONABLE_IN, so the callback runs at once inside Play.
            animator.Play(TweenerTags.ACTIONABLE_IN, () => done++);
            Assert.Equal(2, done);
            // Reset sets the tag's tweeners back to their from values, here the root's scale to
            // one.
            animator.Reset(TweenerTags.PANEL_OPEN);
            Assert.Equal(Vector3.one, root.transform.localScale);
            // A second tag played midway stops the first; a callback that plays on is stopped by Stop.
            animator.Play(TweenerTags.PANEL_OPEN, () => done++);
            Frames(10);
            int closed = 0;
            // The close callback plays PANEL_OPEN again; 16 frames exceed the 0.25-second close,
            // so it fires once.
            animator.Play(TweenerTags.PANEL_CLOSE, () => { closed++; animator.Play(TweenerTags.PANEL_OPEN); });
            Frames(16);
            Assert.Equal(1, closed);
            // Stop halts the replayed PANEL_OPEN and returns the child to its from position; done
            // stays 2, so neither interrupted PANEL_OPEN called back.
            animator.Stop();
            Frames(70);
            Assert.Equal(Vector3.zero, child.transform.localPosition);
            Assert.Equal(2, done);
        }

        [Fact]
        public void EachTweenerTypeMovesItsValue()
        {
            if (Isolation.Isolated(this)) return;
            var go = new GameObject("Everything", typeof(RectTransform));
            go.SetActive(false);
            var color = new GameObject("Color", typeof(RectTransform)).AddComponent<Text>();
            color.transform.SetParent(go.transform);
            // Each tweener gets one second from zero to its target, so after 30 frames every value
            // is halfway.
            Make<TweenerGraphicColor>(color.gameObject, Tween(TweenerTags.PANEL_OPEN, 1f, new Color(0, 0, 0, 0), new Color(1, 1, 1, 1)));
            var anchored = new GameObject("Anchored", typeof(RectTransform));
            anchored.transform.SetParent(go.transform);
            Make<TweenerPositionAnchored>(anchored, Tween(TweenerTags.PANEL_OPEN, 1f, Vector3.zero, new Vector3(10, 20, 30)));
            var rotation = new GameObject("Rotation");
            rotation.transform.SetParent(go.transform);
            Make<TweenerRotation>(rotation, Tween(TweenerTags.PANEL_OPEN, 1f, Vector3.zero, new Vector3(0, 90, 0)));
            var animator = Make<TweenerAnimator>(go);
            go.SetActive(true);
            animator.Play(TweenerTags.PANEL_OPEN);
            Frames(30);
            Assert.Equal(0.5f, color.color.r, 1);
            Assert.Equal(0.5f, color.color.a, 1);
            // The anchored tweener moves only the anchored position: y reaches 10, half of 20,
            // while the 30 given for z leaves localPosition.z at 0.
            Assert.Equal(10f, ((RectTransform)anchored.transform).anchoredPosition.y, 0);
            Assert.Equal(0f, anchored.transform.localPosition.z);
            // Half of a 90-degree turn about y.
            Assert.Equal(45f, rotation.transform.localEulerAngles.y, 0);
        }

        /// <summary>
        /// Records the order in which the panel calls its four hooks.
        /// </summary>
        public class ProbePanel : ValratraPanel
        {
            public List<string> Calls = new List<string>();
            protected override void ActivatePanel() => Calls.Add("show");
            protected override void ActivateControls() => Calls.Add("controls on");
            protected override void DeactivateControls() => Calls.Add("controls off");
            protected override void DeactivatePanel() => Calls.Add("hide");
        }

        [Fact]
        public void PanelOpensAtOnceAndHidesAfterItsCloseTweens()
        {
            if (Isolation.Isolated(this)) return;
            var go = new GameObject("Panel", typeof(RectTransform));
            Image image = go.AddComponent<Image>();
            go.SetActive(false);
            Make<TweenerGraphicAlfa>(go, Tween(TweenerTags.PANEL_OPEN, 0.25f, 0f, 1f));
            Make<TweenerGraphicAlfa>(go, Tween(TweenerTags.PANEL_CLOSE, 0.25f, 1f, 0f));
            var panel = Make<ProbePanel>(go);
            // Activating the panel object makes the panel close itself at once: the object goes
            // inactive again and the state is Closed.
            go.SetActive(true);
            Assert.False(go.activeSelf);
            Assert.Equal(ValratraPanel.State.Closed, panel.CurrentState);
            int opened = 0, closed = 0;
            panel.OnOpen += () => opened++;
            panel.OnClose += () => closed++;
            // Cleared so that only the hooks called by the Open and Close below are compared.
            panel.Calls.Clear();
            // Open shows the object and turns controls on without waiting for the 0.25-second open
            // tween.
            panel.Open();
            Assert.True(go.activeSelf);
            Assert.Equal(ValratraPanel.State.Open, panel.CurrentState);
            Assert.Equal(new[] { "show", "controls on" }, panel.Calls);
            Frames(20);
            // 20 frames, about 0.33 seconds, leave the open tween done; Close starts the fade from
            // 1 and keeps the object shown and Closing until the close tween ends within 16 more
            // frames, about 0.27 seconds.
            panel.Close();
            Assert.Equal(1f, image.color.a);
            Assert.Equal(ValratraPanel.State.Closing, panel.CurrentState);
            Frames(16);
            Assert.Equal(ValratraPanel.State.Closed, panel.CurrentState);
            Assert.False(go.activeSelf);
            Assert.Equal(new[] { "show", "controls on", "controls off", "hide" }, panel.Calls);
            // Each event fires once per transition.
            Assert.Equal((1, 1), (opened, closed));
        }

        [Fact]
        public void PoolHandsBackReleasedItemsBeforeCopying()
        {
            if (Isolation.Isolated(this)) return;
            var prefab = new GameObject("Star");
            // The pool hands out copies of the prefab's Transform, never the prefab itself.
            var pool = new Valratra.DesignPatterns.Pool<Transform>(prefab.transform);
            Transform first = pool.Get(), second = pool.Get();
            Assert.NotSame(first, second);
            Assert.NotSame(prefab.transform, first);
            // A released item is handed back by the next Get before any new copy is made.
            pool.Release(first);
            Assert.Same(first, pool.Get());
        }

        [Fact]
        public void EasingWrapsIntoOneCycle()
        {
            // Time wraps into one cycle: 1.25 gives 0.25 and 1 gives 0, but a negative time passes
            // through unchanged.
            Assert.Equal(0.25f, EasingUtils.Evaluate(1.25f, Easing.Linear), 5);
            Assert.Equal(0f, EasingUtils.Evaluate(1f, Easing.Linear));
            Assert.Equal(-0.25f, EasingUtils.Evaluate(-0.25f, Easing.Linear));
        }

        [Fact]
        public void StorageRoundTripsEncryptedAndDeletes()
        {
            if (Isolation.Isolated(this)) return;
            string cipher = EncryptionHelper.Encrypt("{\"Gems\":12}");
            Assert.DoesNotContain("Gems", cipher);
            // The ciphertext does not show the plain text, and Decrypt still reads it after each
            // '+' has been turned into a space.
            Assert.Equal("{\"Gems\":12}", EncryptionHelper.Decrypt(cipher.Replace("+", " ")));
            string folder = Directory.CreateTempSubdirectory("zigzag").FullName;
            // Android with a temporary folder points saves at that folder, so the test reads and
            // deletes only its own files.
            Engine.Configure(RuntimePlatform.Android, folder, null, null);
            // With no file yet, loading gives a new SaveData with Gems 0.
            Assert.Equal(0, JsonSerialization.LoadJSON<SaveData>().Gems);
            JsonSerialization.SaveJSON(new SaveData { Gems = 12, BoughtHeroes = new List<bool> { true, false } });
            Assert.Equal(new List<bool> { true, false }, Stored(folder).BoughtHeroes);
            JsonSerialization.DeleteJSON();
            // After the delete, loading gives a fresh SaveData again, whose BoughtHeroes is null.
            Assert.Null(JsonSerialization.LoadJSON<SaveData>().BoughtHeroes);
            BinarySerialization.SaveBinary(new SaveData { HighestScore = 7 });
            Assert.Equal(7, BinarySerialization.LoadBinary<SaveData>().HighestScore);
            BinarySerialization.DeleteBinaryFile();
            // The binary save lives in playerInfo.dat in the configured folder, and loading after
            // its deletion gives default values.
            Assert.False(File.Exists(Path.Combine(folder, "playerInfo.dat")));
            Assert.Equal(0, BinarySerialization.LoadBinary<SaveData>().HighestScore);
        }

        [Fact]
        public void SoundManagerPlaysOnceOrLooped()
        {
            if (Isolation.Isolated(this)) return;
            var sounds = new GameObject("Sound").AddComponent<SoundManager>();
            sounds.Play(new SoundData { AudioClip = new AudioClip { name = "Coin" }, VolumeScale = 0.5f });
            sounds.PlayLooped(new SoundData { AudioClip = new AudioClip { name = "Music" } });
            // Each call writes one line: the clip name with its volume scale for a single play, or
            // the name marked looped for a looped one.
            Assert.Contains("♪ Coin x0.5\n♪ Music (looped)", Isolation.Output);
        }

        [Fact]
        public void SceneUtilitiesMoveTheirObjects()
        {
            if (Isolation.Isolated(this)) return;
            var parent = new GameObject("Parent");
            var shadow = new GameObject("Shadow");
            shadow.transform.SetParent(parent.transform);
            // _freezeY keeps the shadow's world y at 0 while x and z follow the parent: moving the
            // parent to (1,2,3) leaves the shadow at (1,0,3) after one frame.
            Make<FreezePosition>(shadow, "_freezeY", true);
            parent.transform.position = new Vector3(1, 2, 3);
            Frames(1);
            Assert.Equal(new Vector3(1, 0, 3), shadow.transform.position);

            var rock = new GameObject("Rock");
            var materials = new List<Material> { new Material { name = "A" }, new Material { name = "B" } };
            rock.SetActive(false);
            rock.AddComponent<Renderer>();
            // The renderer exists before RandomMaterial wakes, and on enable the renderer takes
            // one of the listed materials.
            Make<RandomMaterial>(rock, "Materials", materials);
            rock.SetActive(true);
            Assert.Contains(rock.GetComponent<Renderer>().material, materials);

            var prop = new GameObject("Prop");
            Make<RandomRotation>(prop, "RotateY", true, "RotateOnEnable", true);
            var angles = new HashSet<float>();
            // Each re-enable rolls a new y angle, so five rolls that all matched would fail the
            // test; x must stay 0.
            for (int i = 0; i < 5; i++) { prop.SetActive(false); prop.SetActive(true); angles.Add(prop.transform.eulerAngles.y); }
            Assert.True(angles.Count > 1);
            Assert.Equal(0f, prop.transform.eulerAngles.x);

            var star = new GameObject("Star");
            Make<SimpleRotation>(star, "MinY", 10f, "MaxY", 90f, "Speed", 60f);
            // At 60 degrees per second, 60 frames give y 60; 31 more would pass MaxY 90, and y is
            // then back at MinY 10.
            Frames(60);
            Assert.Equal(60f, star.transform.eulerAngles.y, 0);
            Frames(31);
            Assert.Equal(10f, star.transform.eulerAngles.y, 0);
        }

        [Fact]
        public void NonDrawingGraphicHasAnEmptyMeshAndSkipsRebuilds()
        {
            if (Isolation.Isolated(this)) return;
            var area = new GameObject("Area", typeof(RectTransform)).AddComponent<NonDrawingGraphic>();
            area.color = Color.red;
            // Setting a color leaves NonDrawingGraphic clean and its rebuild adds no vertices,
            // unlike the stub's base Graphic, which marks itself dirty and adds four.
            Assert.False(area.IsDirty);
            Assert.Equal(0, area.Rebuild().currentVertCount);
        }

        [Fact]
        public void CharacterEffectsFollowTheGame()
        {
            if (Isolation.Isolated(this)) return;
            var manager = new GameObject("Manager").AddComponent<GameManager>();
            // The manager needs a player controller in _playerController before it can start a
            // game.
            Set(manager, "_playerController", new GameObject("Player").AddComponent<PlayerController>());
            var hero = new GameObject("Hero");
            var particles = new GameObject("Particles").AddComponent<ParticleSystem>();
            particles.transform.SetParent(hero.transform);
            var shadow = new GameObject("Shadow");
            // The particle system is a child of the hero, while the shadow is a separate object
            // handed in through _shadow.
            Make<CharacterFXController>(hero, "_shadow", shadow);
            // Starting plays the hero's particles; ending stops them and hides the shadow;
            // resetting shows the shadow again.
            manager.StartGame();
            Assert.True(particles.isPlaying);
            manager.EndGame();
            Assert.False(particles.isPlaying);
            Assert.False(shadow.activeSelf);
            manager.ResetGame();
            Assert.True(shadow.activeSelf);
            // With the hero inactive, starting a game leaves its particles stopped.
            hero.SetActive(false);
            manager.StartGame();
            Assert.False(particles.isPlaying);
        }

        [Fact]
        public void AvoidGameDefIsACreatableAsset()
        {
            // Passes as long as creating the asset does not throw.
            ScriptableObject.CreateInstance<AvoidGameDef>();
        }
    }
}
