/*
 * Builds an object graph standing in for a Unity scene, then drives it and reports on it. The
 * constructor creates every object through Add, which records each Entity. It fills the
 * Inspector-style fields and the prefab pools, and gives the Controller to every recorded entity
 * last, once all of them exist. Frames and Drag feed the engine loop and the pointer. Close and
 * Resume act as buttons. Status reads the results back from active children, pool elements, the
 * counter and the missions, and builds one line.
 */
using System.Collections.Generic;
using System.Globalization;
using Dorletra;
using Dorletra.Application;
using Dorletra.Application.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The engine's part of the game: builds what the Unity scene would hold (objects, components,
    /// Inspector values and prefab references), then plays frames and a player's touches on it.
    /// </summary>
    public class Scene
    {
        public Controller controller;

        private readonly List<Entity> entities = new List<Entity>();

        public Scene()
        {
            Engine.Reset();
            Physics.gravity = new Vector3(0f, -20f, 0f);

            // The Environment gets three plain nodes and two audio sources on its own object: the
            // first goes to audio.menu and the second to audio.game.
            Environment environment = Add<Environment>("Environment");
            environment.background = Add<Node>("Background");
            environment.foreground = Add<Node>("Foreground");
            environment.parent = Add<Node>("Track");
            environment.audio.menu = environment.gameObject.AddComponent<AudioSource>();
            environment.audio.game = environment.gameObject.AddComponent<AudioSource>();
            environment.snowParticle = Add<ParticleSystem>("Snow");

            // The currency text starts active and the time text inactive. Status shows bonus only
            // while the time text's object is active.
            Counter counter = Add<Counter>("Counter");
            counter.currency = Add<Node>("CurrencyIcon", counter.transform);
            counter.texts.currency = Label<Dorletra.Text>("CurrencyText", counter.transform, true);
            counter.texts.time = Label<Dorletra.Text>("TimeText", counter.transform, false);

            // Content holds the ball's effects. Status lists each active child of Content that has
            // a ParticleSystem or a lightning component, which covers the particle and lightning
            // children created inactive below. The two trails are active but carry neither
            // component, so they are never listed.
            Node content = Add<Node>("Content");
            Character character = Add<Character>("Character");
            character.gameObject.tag = "CHARACTER";
            character.gameObject.AddComponent<Rigidbody>();
            character.gameObject.AddComponent<SphereCollider>();
            character.gameObject.AddComponent<Renderer>();
            character.audioSources.boost = character.gameObject.AddComponent<AudioSource>();
            character.audioSources.plate = character.gameObject.AddComponent<AudioSource>();
            character.audioSources.trampoline = character.gameObject.AddComponent<AudioSource>();
            character.content = content;
            character.decoration = Add<Node>("Landing", content.transform, false);
            character.decoration.gameObject.AddComponent<Renderer>();
            character.fireParticles = Add<ParticleSystem>("Fire", content.transform, false);
            character.linghtParticles = Add<ParticleSystem>("Light", content.transform, false);
            character.teleParticles = Add<ParticleSystem>("Teleport", content.transform, false);
            character.shuiParticles = Add<ParticleSystem>("Water", content.transform, false);
            character.snowParticles = Add<ParticleSystem>("SnowBall", content.transform, false);
            character.teleFollowParticles = Add<ParticleSystem>("TeleportFollow", content.transform, false);
            character.teleHitParticles = Add<ParticleSystem>("TeleportHit", content.transform, false);
            character.trail1 = Add<TrailRenderer>("Trail1", content.transform);
            character.trail2 = Add<TrailRenderer>("Trail2", content.transform);
            character.uvLight1 = Lightning("Lightning1", content.transform);
            character.uvLight2 = Lightning("Lightning2", content.transform);
            character.uvLight3 = Lightning("Lightning3", content.transform);
            character.rotationDecreaseFactor = 0.5;
            character.speedDecreaseFactor = 1.0;
            character.speedStart = 20.0;
            character.speedMin = 5.0;

            // The cameras sit under Content alongside the effects. Status reads the field of view
            // from the Camera on the main camera.
            Node cameras = Add<Node>("Cameras", content.transform);
            MainCamera main = Add<MainCamera>("MainCamera", cameras.transform);
            main.gameObject.AddComponent<Camera>();

            // With sensitivity 0.05, a pointer move of 100 along x between two held GAME frames
            // shifts the ball by 5, as Control.UpdateGame computes it.
            Control control = Add<Control>("Control");
            control.gameObject.AddComponent<Renderer>();
            control.sensitivity = 0.05;
            environment.control = control;

            Generator generator = Add<Generator>("Generator");
            generator.distance = 200.0f;
            generator.components.plate = Add<Dorletra.Application.Generators.Plate>("Plates", generator.transform);
            generator.components.plate.active = true;
            generator.components.plate.runMin = 5;
            generator.components.plate.runMax = 6;
            generator.components.plate.gap = 15.0f;
            generator.components.plate.speed = 20.0;
            generator.components.plate.boostChance = 30.0;
            generator.components.plate.coinChance = 50.0;
            generator.components.plate.coinSpacing = 6.0f;
            generator.components.plate.finishLength = 6;

            // Each Pool below is a child of Elements and holds a prefab. Each prefab is created
            // inactive with no parent, so it is never found among the children of Screens, Popups
            // or Content.
            Elements elements = Add<Elements>("Elements");
            elements.decoration1 = Pool("Decorations1", elements, Decoration("Decoration1"));
            elements.decoration2 = Pool("Decorations2", elements, Decoration("Decoration2"));
            elements.decoration3 = Pool("Decorations3", elements, Decoration("Decoration3"));
            elements.decoration4 = Pool("Decorations4", elements, Decoration("Decoration4"));
            elements.decoration5 = Pool("Decorations5", elements, Decoration("Decoration5"));
            elements.decoration6 = Pool("Decorations6", elements, Decoration("Decoration6"));
            elements.decoration7 = Pool("Decorations7", elements, Decoration("Decoration7"));
            elements.chrGift = Pool("Gifts", elements, Decoration("Gift"));
            elements.plate = Pool("Plates", elements, PlatePrefab());
            elements.finishPlate = Pool("FinishPlates", elements, FinishPlatePrefab());
            // The pooled boost is made with no parent, so Trigger builds it through Prefab, which
            // adds its Renderer. The boost inside a plate is made with a parent and gets its
            // Renderer directly.
            elements.boost = Pool("Boosts", elements, Trigger<Boost>("Boost", "BOOST", null, new Vector3(2f, 1f, 2f)));
            Coin coin = Trigger<Coin>("Coin", "COIN", null, Vector3.one);
            coin.audioSources.coin = coin.gameObject.AddComponent<AudioSource>();
            elements.coin = Pool("Coins", elements, coin);
            elements.characterDecoration1 = Pool("CharacterDecorations1", elements, Prefab<CharacterDecoration1>("CharacterDecoration1"));
            elements.characterDecoration2 = Pool("Streaks", elements, Prefab<CharacterDecoration2>("Streak"));
            CharacterDecoration3 particle = Prefab<CharacterDecoration3>("LandingParticle");
            particle.element = Add<Node>("Element", particle.transform);
            particle.element.gameObject.AddComponent<Renderer>();
            elements.characterDecoration3 = Pool("LandingParticles", elements, particle);
            elements.currency = Pool("Currencies", elements, Prefab<Node>("Currency"));
            // The wheel sprites load from Resources paths "Wheel/1" to "Wheel/4". Resources.Load
            // returns null when an asset is missing, and that null is added to the list as it is.
            WheelParticle wheelParticle = Prefab<WheelParticle>("WheelParticle");
            wheelParticle.gameObject.AddComponent<SpriteRenderer>();
            wheelParticle.sprites = new List<Sprite>();
            for (int i = 1; i <= 4; i++)
            {
                wheelParticle.sprites.Add(Resources.Load<Sprite>("Wheel/" + i));
            }
            elements.wheelParticle = Pool("WheelParticles", elements, wheelParticle);

            // Every screen is created inactive under one Screens object. VisibleScreen returns the
            // first active child in creation order: game, wheel, promotion, menu, finish, revive,
            // store, more.
            Transform screens = new GameObject("Screens").transform;
            ScreenGame game = Add<ScreenGame>("game", screens, false);
            game.score = Label<Dorletra.Text>("Score", game.transform, true);
            game.best = Label<Dorletra.Text>("Best", game.transform, true);
            game.level = Label<Dorletra.Text>("Level", game.transform, true);
            game.time = Add<Node>("Flight", game.transform, false);
            game.lose = Add<Node>("Lose", game.transform, false);
            game.win = Add<Node>("Win", game.transform, false);
            ScreenWheel wheel = Add<ScreenWheel>("wheel", screens, false);
            wheel.particles = 12;
            wheel.distance = 300.0;
            ScreenPromotion promotion = Add<ScreenPromotion>("promotion", screens, false);
            promotion.active = true;

            // The popups are children of Popups in this order: process, then newBall, pause and
            // mission, which are added below. OpenPopup returns the first active one.
            Transform popups = new GameObject("Popups").transform;
            Dorletra.Application.Popups.Process process = Add<Dorletra.Application.Popups.Process>("process", popups, false);
            process.duration = 1.0;

            Transform controllers = new GameObject("Controllers").transform;
            // The notifications controller is created through Label, so it carries a UI Text.
            // Status prints that text as the toast while the controller's states.create is set.
            ControllerNotifications notifications = Label<ControllerNotifications>("notifications", controllers, false);
            notifications.duration = 2.0;

            // The menu screen and the pause popup also serve as anchors. VisibleScreen and
            // OpenPopup search their parents, so both must stay under Screens and Popups.
            controller = Add<Controller>("Controller");
            controller.environment = environment;
            controller.counter = counter;
            controller.character = character;
            controller.generator = generator;
            controller.control = control;
            controller.elements = elements;
            controller.cameras.parent = cameras;
            controller.cameras.main = main;
            controller.screens.menu = Add<Dorletra.Application.Screen>("menu", screens, false);
            controller.screens.game = game;
            controller.screens.finish = Add<Dorletra.Application.Screen>("finish", screens, false);
            controller.screens.revive = Add<Dorletra.Application.Screen>("revive", screens, false);
            controller.screens.store = Add<Dorletra.Application.Screen>("store", screens, false);
            controller.screens.more = Add<Dorletra.Application.Screen>("more", screens, false);
            controller.screens.wheel = wheel;
            controller.screens.promotion = promotion;
            controller.popups.unlock.newBall = Add<PopupNewBall>("newBall", popups, false);
            controller.popups.process = process;
            controller.popups.pause = Add<PopupPause>("pause", popups, false);
            controller.popups.currency.mission = Add<PopupMission>("mission", popups, false);
            controller.controllers.mission = Add<ControllerMission>("mission", controllers);
            controller.controllers.store = Add<ControllerStore>("store", controllers);
            controller.controllers.notifications = notifications;
            controller.isSlopeMode = false;
            controller.chrColor = new Color(0.85f, 0.15f, 0.2f);

            // Only components that Add created and that derive from Entity are in this list, so
            // objects made with AddComponent never receive the controller here. The Plates
            // generator gets the controller separately, after the loop.
            foreach (Entity entity in entities)
            {
                entity.controller = controller;
            }
            generator.components.plate.controller = controller;
        }

        /// <summary>
        /// Runs frames of the engine's loop.
        /// </summary>
        public void Frames(int count)
        {
            // A count of zero or less runs no frames.
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>
        /// A touch that is held, moved sideways by dx and let go.
        /// </summary>
        public void Drag(float dx)
        {
            // The pointer is held at the origin for one frame and at dx for the next, so the game
            // sees a movement of dx between two held frames. The release is set without running a
            // frame, so it takes effect on the next frame that runs.
            Input.SetPointer(true, Vector3.zero);
            Engine.Frame();
            Input.SetPointer(true, new Vector3(dx, 0f, 0f));
            Engine.Frame();
            Input.SetPointer(false, new Vector3(dx, 0f, 0f));
        }

        /// <summary>
        /// The OK button of the open popup; false when none is open.
        /// </summary>
        public bool Close()
        {
            // Closes the first active child of Popups. The return value reports only whether such
            // a popup was found.
            Popup popup = OpenPopup();
            if (popup != null)
            {
                popup.Close();
            }
            return popup != null;
        }

        /// <summary>
        /// The resume button: the pause popup's when it is open.
        /// </summary>
        public void Resume()
        {
            // While the pause popup is created, resuming goes through its Close. Otherwise
            // Controller.Resume runs, and it does nothing unless the controller is paused.
            if (controller.popups.pause.states.create)
            {
                controller.popups.pause.Close();
            }
            else
            {
                controller.Resume();
            }
        }

        public Dorletra.Application.Screen VisibleScreen()
        {
            // Iterates the Screens parent in sibling order and checks activeSelf, so a screen that
            // is active but inside an inactive parent still counts. It returns null when no screen
            // is active.
            foreach (Transform child in controller.screens.menu.transform.parent)
            {
                if (child.gameObject.activeSelf)
                {
                    return child.GetComponent<Dorletra.Application.Screen>();
                }
            }
            return null;
        }

        public Popup OpenPopup()
        {
            // The same search as VisibleScreen, run over the Popups parent. It returns null when
            // no popup is active.
            foreach (Transform child in controller.popups.pause.transform.parent)
            {
                if (child.gameObject.activeSelf)
                {
                    return child.GetComponent<Popup>();
                }
            }
            return null;
        }

        public int Count(Pool pool)
        {
            // Counts the pool's elements whose states.create is set. Elements that are not in that
            // state are left out.
            return pool.GetElements().FindAll(node => node.states.create).Count;
        }

        public string Status()
        {
            Counter.Values values = controller.counter.values;
            Character character = controller.character;
            Dorletra.Application.Screen screen = VisibleScreen();
            Popup popup = OpenPopup();
            Node flight = controller.screens.game.time;
            string effects = "";
            // Builds a comma-separated list of effect names and marks each playing particle system
            // with an asterisk. For example, an active playing Fire and an active Lightning1 give
            // "Fire*,Lightning1".
            foreach (Transform child in character.content.transform)
            {
                ParticleSystem particles = child.GetComponent<ParticleSystem>();
                DorletraChainLightning lightning = child.GetComponent<DorletraChainLightning>();
                if (child.gameObject.activeSelf && (particles != null || lightning != null))
                {
                    effects += (effects.Length > 0 ? "," : "") + child.name + (particles != null && particles.isPlaying ? "*" : "");
                }
            }
            // track is the far end of the furthest created plate, starting from 0. Created plates
            // at z 0 and 40 give 40 plus Plate.Length. plates ends as the texture name of the last
            // created plate in pool order, or "-" when no plate is created.
            float track = 0f;
            string plates = "-";
            foreach (Node plate in controller.elements.plate.GetElements())
            {
                if (plate.states.create)
                {
                    track = System.Math.Max(track, plate.transform.position.z + Dorletra.Application.Generators.Plate.Length);
                    plates = plate.GetComponent<Renderer>().material.mainTexture.name;
                }
            }
            // Optional parts are appended only when they apply: flight while the Flight node is
            // active in the hierarchy, bonus, toast, wheel when its count is above zero, and fx.
            // Numbers use invariant culture, so decimals print with a dot.
            string line = controller.state + (controller.IsPause() ? " (paused)" : "")
                + " screen=" + (screen != null ? screen.name : "-")
                + " popup=" + (popup != null ? popup.name + (popup is PopupNewBall ? ":" + ((PopupNewBall)popup).id : "") : "-")
                + " score=" + values.score.current + " best=" + values.score.best
                + " currency=" + values.currency + " level=" + values.level
                + " ball=" + character.transform.position
                + " vz=" + character.GetVelocityZ().ToString("F1", CultureInfo.InvariantCulture)
                + " fov=" + controller.cameras.main.GetComponent<Camera>().fieldOfView.ToString("F0", CultureInfo.InvariantCulture)
                + " plates=" + Count(controller.elements.plate) + " track=" + track.ToString("F0", CultureInfo.InvariantCulture)
                + (flight.gameObject.activeInHierarchy ? " flight=" + values.time : "")
                + (controller.counter.texts.time.gameObject.activeSelf ? " bonus=" + controller.counter.texts.time.GetComponent<UnityEngine.UI.Text>().text : "")
                + (controller.controllers.notifications.states.create ? " toast=\"" + controller.controllers.notifications.GetComponent<UnityEngine.UI.Text>().text + "\"" : "")
                + " mission=" + controller.controllers.mission.GetCurrentMission().type + ":" + controller.controllers.mission.GetCurrentMission().progress + "/" + controller.controllers.mission.GetCurrentMission().target + ":" + controller.controllers.mission.GetCurrentMission().state
                + " ballTex=" + character.GetComponent<Renderer>().material.mainTexture?.name
                + " plateTex=" + plates
                + " build=" + values.buildIndex + (controller.isChr ? " christmas" : "")
                + " snow=" + (controller.environment.snowParticle.isPlaying ? "on" : "off")
                + " streaks=" + Count(controller.elements.characterDecoration2)
                + " coins=" + Count(controller.elements.coin)
                + (Count(controller.elements.wheelParticle) > 0 ? " wheel=" + Count(controller.elements.wheelParticle) : "")
                + (effects.Length > 0 ? " fx=" + effects : "");
            return line;
        }

        /// <summary>
        /// Sets the parent with worldPositionStays false, so the local transform is kept and not
        /// adjusted to the parent. Each Entity is recorded here so the constructor can give it the
        /// controller later.
        /// </summary>
        private T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
        {
            GameObject gameObject = new GameObject(name);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent, false);
            }
            gameObject.SetActive(active);
            T component = gameObject.AddComponent<T>();
            if (component is Entity)
            {
                entities.Add(component as Entity);
            }
            return component;
        }

        /// <summary>
        /// Adds a UI Text beside the component. Status reads that Text for the bonus and toast
        /// values.
        /// </summary>
        private T Label<T>(string name, Transform parent, bool active) where T : Component, new()
        {
            T label = Add<T>(name, parent, active);
            label.gameObject.AddComponent<UnityEngine.UI.Text>();
            return label;
        }

        private DorletraChainLightning Lightning(string name, Transform parent)
        {
            // Lightning children start inactive with a duration of 0.3.
            DorletraChainLightning lightning = Add<DorletraChainLightning>(name, parent, false);
            lightning.duration = 0.3;
            return lightning;
        }

        private T Prefab<T>(string name) where T : Component, new()
        {
            // A prefab is inactive, has no parent and carries a Renderer.
            T prefab = Add<T>(name, null, false);
            prefab.gameObject.AddComponent<Renderer>();
            return prefab;
        }

        private Pool Pool(string name, Elements elements, Node prefab)
        {
            // The pool is an active child of Elements and keeps a reference to its prefab.
            Pool pool = Add<Pool>(name, elements.transform);
            pool.prefab = prefab;
            return pool;
        }

        private Decoration Decoration(string name)
        {
            // A decoration is an inactive parentless root with an active child named Element that
            // carries the Renderer.
            Decoration decoration = Add<Decoration>(name, null, false);
            decoration.element = Add<Node>("Element", decoration.transform);
            decoration.element.gameObject.AddComponent<Renderer>();
            return decoration;
        }

        private T Trigger<T>(string name, string tag, Transform parent, Vector3 size) where T : Component, new()
        {
            // With no parent, the trigger becomes a prefab and already has a Renderer. With a
            // parent, it is an active child and gets its Renderer below. In both cases it receives
            // a trigger BoxCollider of the given size.
            T trigger = parent == null ? Prefab<T>(name) : Add<T>(name, parent);
            trigger.gameObject.tag = tag;
            if (parent != null)
            {
                trigger.gameObject.AddComponent<Renderer>();
            }
            BoxCollider box = trigger.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return trigger;
        }

        private Plate PlatePrefab()
        {
            // The plate's solid box goes to collider1 and its trigger box to collider2. Inside the
            // plate, the trampoline trigger sits at local z 13.5 and the boost at local z 7, both
            // at height 0.5.
            Plate plate = Track<Plate>("Plate", "PLATE", out BoxCollider solid, out BoxCollider trigger);
            plate.collider1 = solid;
            plate.collider2 = trigger;
            plate.trampoline = Trigger<Trampoline>("Trampoline", "TRAMPOLINE", plate.transform, new Vector3(6f, 1f, 1f));
            plate.trampoline.transform.localPosition = new Vector3(0f, 0.5f, 13.5f);
            plate.trampoline.element = Add<Node>("Element", plate.trampoline.transform);
            plate.boost = Trigger<Boost>("Boost", "BOOST", plate.transform, new Vector3(2f, 1f, 2f));
            plate.boost.transform.localPosition = new Vector3(0f, 0.5f, 7f);
            return plate;
        }

        private FinishPlate FinishPlatePrefab()
        {
            // A finish plate has the same two colliders as a plate, but no trampoline or boost.
            FinishPlate plate = Track<FinishPlate>("FinishPlate", "FINISH", out BoxCollider solid, out BoxCollider trigger);
            plate.collider1 = solid;
            plate.collider2 = trigger;
            return plate;
        }

        /// <summary>
        /// A plate's prefab: a solid box under a trigger box.
        /// </summary>
        private T Track<T>(string name, string tag, out BoxCollider solid, out BoxCollider trigger) where T : Component, new()
        {
            // The first BoxCollider added stays solid and the second is made a trigger. The out
            // parameters return them in that order.
            T plate = Prefab<T>(name);
            plate.gameObject.tag = tag;
            solid = plate.gameObject.AddComponent<BoxCollider>();
            trigger = plate.gameObject.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            return plate;
        }
    }
}
