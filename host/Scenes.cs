// The scenes, built in code as the editor would hold them: each behaviour on its object with the
// fields the inspector sets. Fill gives each plain field a blank child named after it; Hints says
// what a script needs beyond that (components, named children, prefabs, array sizes), and the
// explicit code wires the buttons that only a scene would call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds each scene's object tree in code. Build makes an inactive Prefabs holder, then a
    /// scene method creates the roots, adds the game's behaviours and assigns the fields a scene
    /// would hold. Most fields are set by reflection: Fill gives each still-empty serialized field
    /// a new child named after it, shaped by the Hints table through FillField and Apply. AddFilled
    /// calls Fill again for every behaviour it adds, so whole subtrees grow from one call. Wire
    /// adds persistent click listeners for buttons only a scene would connect, and roots stay
    /// inactive until the end.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Build index of the Facebook example's payment scene.</summary>
        public const int SCN_PAY_EXAMPLE = 2;

        /// <summary>
        /// "Class.field" (or "Class" for its own object, "Class.*" for every field) to a list of items:
        /// a component type, "path:Type+Type" a named child, "~" a prefab (an active template under
        /// the scene's inactive Prefabs holder), "@field" the parent field ("@" the owner itself),
        /// "." the owner's own object, "#N" an array size, "-" inactive at the start.
        /// </summary>
        static readonly Dictionary<string, string> Hints = new Dictionary<string, string>
        {
            { "Lobby.modalObj", "~,ModalDialog" },
            { "Lobby.connectObj", "-" },
            { "profile.modalObj", "~,ModalDialog" },
            { "table.modalObj", "~,ModalDialog" },
            { "ModalDialog.modalScrollBar", "Scrollbar" },
            { "ModalDialog.yesBTN", "Text" },
            { "ModalDialog.noBTN", "Text" },
            { "profile.BonusPot", "pot" },
            { "dailyBonus.*", "@dailyBonusContainer" },
            { "Welcome.*", "@WelcomeContainer" },
            { "Welcome.optionsContainer", "hintsBtn:Button" },
            { "Welcome.lobbyInfoContainer", "Button" },
            { "Welcome.WelcomeContainer", "bg/barBg" },
            { "MyArenas.arenaPanel", "HorizontalLayoutGroup,@arenaContainerBox" },
            { "MyArenas.arenaCloseBtn", "@arenaContainerBox" },
            { "MyArenas.optionsCloseBtn", "@optionsContainerBox" },
            { "MyArenas.resetPwdBtn", "@optionsContainerBox" },
            { "MyArenas.arenaInfoBoxPref", "~,ArenaInfoBox" },
            { "ArenaInfoBox", "Button" },
            { "ArenaInfoBox.watcherPlayerAvatarAContainer", "playerImg:Image" },
            { "ArenaInfoBox.watcherPlayerAvatarBContainer", "playerImg:Image" },
            { "ArenaInfoBox.watcherPlayerAvatarCContainer", "playerImg:Image" },
            { "gamesGrid.gamesHdr", "anteBtn:Button+Image,arenaBtn:Button+Image,playersBtn:Button+Image,minJoinBtn:Button+Image" },
            { "gamesGrid.tournamentHdr", "tournamentBtn:Button+Image,scheduleBtn:Button+Image,playersBtn:Button+Image" },
            { "gamesGrid.gameBtn", "Image" },
            { "gamesGrid.tournamentBtn", "Image" },
            { "gamesGrid.gameRowPref", "~,gridGameRow,GridRow,Button,LayoutElement" },
            { "gamesGrid.tournyRowPref", "~,gridTournyRow,GridRow,Button,LayoutElement" },
            { "quickplay.closeBtn", "@quickplayContainer" },
            { "quickplay.lowBtn", "@quickplayContainer" },
            { "quickplay.mediumBtn", "@quickplayContainer" },
            { "quickplay.highBtn", "@quickplayContainer" },
            { "Dojo.tutorialBtn", "@DojoContainer" },
            { "TopPlayersList.topPlayer1stGmObj", "PodiumPlayer" },
            { "TopPlayersList.topPlayer2ndGmObj", "PodiumPlayer" },
            { "TopPlayersList.topPlayer3rdGmObj", "PodiumPlayer" },
            { "hallOfFameGrid", "avatarContainer:avatarProfile" },
            { "hallOfFameGrid.topPlayerRowPref", "~,topPlayerRow" },
            { "WorldJackpotWinner.WorldJackpotContainer", "@WorldJackpotCanva" },
            { "WorldJackpotWinner.Winner", "@WorldJackpotContainer" },
            { "WorldJackpotWinner.JackpotAmount", "@WorldJackpotContainer" },
            { "AdminMessage.AdminContainer", "@AdminMsgBox" },
            { "AdminMessage.MsgTxt", "@AdminContainer" },
            { "ContactSupport.ContactSupportForm", "-" },
            { "ContactSupport.EmailInput", "@ContactSupportForm" },
            { "ContactSupport.ContentInput", "@ContactSupportForm" },
            { "ContactSupport.ContactSupportButton", "@ContactSupportForm" },
            { "ContactSupport.Loader", "-" },
            { "ContactSupport.PopupMessage", "-" },
            { "ContactSupport.PopupText", "@PopupMessage" },
            { "SoundOption.iconOn", "@SndBtn" },
            { "SoundOption.iconOff", "@SndBtn" },
            { "IAPManager._inAppStore", "-" },
            { "IAPManager._purchasedLoadContainer", "-" },
            { "IAPManager._productItemsParent", "ElementSizeFitter,@_inAppStore" },
            { "IAPManager.currentBalanceTxt", "@_inAppStore" },
            { "IAPManager._loading", "@_inAppStore" },
            { "IAPManager.headerTxt", "@_purchasedLoadContainer" },
            { "IAPManager.purchaseAmountTxt", "@_purchasedLoadContainer" },
            { "IAPManager.balanceTxt", "@_purchasedLoadContainer" },
            { "IAPManager.errorsTxt", "@_purchasedLoadContainer" },
            { "IAPManager._productItemPrefab", "~,IAPProductItem" },
            { "IAPProductItem._sprites", "#3" },
            { "DebugTableLogs.logsGridContainer", "-" },
            { "DebugTableLogs.closeBtn", "@logsGridContainer" },
            { "DebugTableLogs.gridPanel", "@logsGridContainer" },
            { "DebugTableLogs.logRowPref", "~,DebugTableLogRow,Button" },
            { "GameCompanion.AvatarName", "Text" },
            { "Tables.tablePref", "~,GameInfo,JoinTable,Players,PotController,actions,strategyArea,loadChips,playerAnteBets,tablePlayersHandSets,hitter,playersVs,GameResultSummary,avatarCompanionHelp,chat,TableTutorial,table" },
            { "JoinTable.*", "@JoinContainer" },
            { "loadChips.*", "@loadChipsContainer" },
            { "avatarCompanionHelp.*", "@avatarCompanionContainer" },
            { "chat.*", "@ChatLog" },
            { "chat.ChatTop", "@" },
            { "chat.ChatTopText", "@ChatTop" },
            { "chat.ChatRight", "@" },
            { "chat.ChatRightText", "@ChatRight" },
            { "chat.ChatLeft", "@" },
            { "chat.ChatLeftText", "@ChatLeft" },
            { "chat.ChatBtn", "@" },
            { "GameInfo._infoSprites", "#4" },
            { "GameInfo._dumpedCards", "#16,@_dumpedCardsContainer" }, // a pile holds at most the 16 cards left after the deal
            { "GameInfo._lastDumpCard", "Button" },
            { "GameInfo._dumpedCardsContainer", "Button" },
            { "Card", "CardBg:Image+Outline+Shadow,LayoutElement" },
            { "Card._cardSprites", "#53" },
            { "Players.playerTop", "PlayerInfo,@playersContainer" },
            { "Players.playerLeft", "PlayerInfo,@playersContainer" },
            { "Players.playerRight", "PlayerInfo,@playersContainer" },
            { "PlayerInfo", "bg" },
            { "PlayerInfo._playerHitAnim", "Animator" },
            { "PotController.potMain", "pot,CanvasGroup" },
            { "PotController.potJackpot", "pot" },
            { "PotController.potSide1", "pot" },
            { "PotController.potSide2", "pot" },
            { "strategyArea._hand", "~,hand" },
            { "playerAnteBets.anteTop", "pot" },
            { "playerAnteBets.anteLeft", "pot" },
            { "playerAnteBets.anteRight", "pot" },
            { "tablePlayersHandSets.topHandSetContainer", "handSets:playerHandSet" },
            { "tablePlayersHandSets.leftHandSetContainer", "handSets:playerHandSet" },
            { "tablePlayersHandSets.rightHandSetContainer", "handSets:playerHandSet" },
            { "playerHandSet.handPref", "~,hand" },
            { "hand.handPanel", ".,HorizontalLayoutGroup,Button" },
            { "actions.*", "@actionContainer" },
            { "actions.myHand", "hand,@" },
            { "actions.orderBtn", "@" },
            { "actions.autoBtn", "@" },
            { "actions.pointsContainer", "@" },
            { "actions.pointsTxt", "@pointsContainer" },
            { "actions.turnHintContainer", "@" },
            { "actions.turnHintPlayerTxt", "@turnHintContainer" },
            { "actions.turnHintActionTxt", "@turnHintContainer" },
            { "actions.sendActionHintContainer", "@" },
            { "actions.optoutBtn", "@anteActionSet" },
            { "actions.anteBtn", "@anteActionSet" },
            { "actions.pickDeckBtn", "@pickActionSet" },
            { "actions.pickDumpBtn", "@pickActionSet" },
            { "actions.drawBtn", "@pickActionSet" },
            { "actions.dumpCardBtn", "@meldDumpActionSet" },
            { "actions.meldBtn", "@meldDumpActionSet" },
            { "actions.fightBtn", "@fightActionSet" },
            { "actions.foldBtn", "@fightActionSet" },
            { "actions.pickOptionCardDeckBtn", "@pickOptionsCardsContainer" },
            { "actions.pickOptionCardDumpBtn", "@pickOptionsCardsContainer" },
            { "hand._card", "~,Card" },
            { "hand._cardSmall", "~,Card" },
            { "playersVs.playerVsContainer", "Animator" },
            { "playersVs.playerVsTop", "playerVsProfile,@playerVsContainer" },
            { "playersVs.playerVsLeft", "playerVsProfile,@playerVsContainer" },
            { "playersVs.playerVsRight", "playerVsProfile,@playerVsContainer" },
            { "GameResultSummary.*", "@GameRstContainer" },
            { "GameResultSummary.GameRstContainer", "modalBg" },
            { "GameResultSummary.youWinContainer", "youImg,winImg" },
            { "GameResultSummary.youLoseContainer", "youImg,loseImg" },
            { "GameResultSummary.loseSummary1", "loseSummary" },
            { "GameResultSummary.loseSummary2", "loseSummary" },
            { "GameResultSummary.ttlWinContainer", "ttlTxt:Text,jackpotLbl:Text,jackpotTxt:Text" },
            { "GameResultSummary.pointsContainer", "pointsTxt:Text" },
            { "GameResultSummary.handPanel", "HorizontalLayoutGroup" },
            { "GameResultSummary._cardSmall", "~,Card" },
            { "loseSummary._cardSmall", "~,Card" },
            { "loseSummary.summaryPanel", "loseAmt0:Text,loseAmt0/detail:Text,loseAmt1:Text,loseAmt1/detail:Text,loseAmt2:Text,loseAmt2/detail:Text" },
            { "chat.ChatVScroller", "Scrollbar" },
            { "TableTutorial.*", "@MainContainer" },
            { "TableTutorial.TutorialTxt", "@TutorialContainer" },
            { "TableTutorial.Avatar", "@TutorialContainer" },
            { "TableTutorial.HintCloseButton", "@HintContainer" },
        };

        /// <summary>
        /// The current scene's inactive holder for templates. FillField places every "~" field
        /// here, so templates exist without being active in the hierarchy. Build replaces it for
        /// each new scene.
        /// </summary>
        static GameObject prefabs;

        public static void Build(int index)
        {
            // Created first, because filling any field marked "~" needs it.
            prefabs = Node("Prefabs", null);
            prefabs.SetActive(false);
            switch (index)
            {
                case GameScenes.SCN_MAIN: BuildMain(); break;
                case GameScenes.SCN_LOBBY: BuildLobby(); break;
                // The example scene is a single root carrying one behaviour, whose type is looked
                // up by name in the same assembly as Main.
                case SCN_PAY_EXAMPLE: Node("PayExample", null, typeof(Main).Assembly.GetType("Facebook.Unity.Example.Pay")); break;
                // An unknown index logs an error and leaves only the Prefabs holder.
                default: Debug.LogError("No scene " + index); break;
            }
        }

        /// <summary>A new object under parent (a root when null) with the given components.</summary>
        public static GameObject Node(string name, Transform parent, params Type[] types)
        {
            GameObject go = new GameObject(name);
            // SetParent with false keeps the object's local position, rotation and scale rather
            // than its world ones. With a null parent the object stays a root.
            if (parent != null) go.transform.SetParent(parent, false);
            // Components are added in the order given, and Fill is not called on them.
            foreach (Type t in types) go.AddComponent(t);
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component
        {
            return Node(name, parent, typeof(T)).GetComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text)
        {
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        static Type TypeNamed(string name)
        {
            // Game types are looked up by full name in the game's assembly first. Otherwise the
            // result is an engine Component with that short name, or null when neither exists.
            return typeof(GameMonoBehaviour).Assembly.GetType(name)
                ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        static string[] HintOf(string key)
        {
            string spec;
            // Items are separated by commas, so "~,ModalDialog" means a template that also gets a
            // ModalDialog. A missing key gives an empty list, so a class or field with no entry
            // gets only the default filling.
            return Hints.TryGetValue(key, out spec) ? spec.Split(',') : new string[0];
        }

        /// <summary>Adds a hint's components and named children to an object.</summary>
        static void Apply(GameObject go, string[] items)
        {
            foreach (string item in items)
            {
                // Markers are read by FillField, not here, so they are skipped.
                if (item == "" || item == "." || item == "~" || item == "-" || item.StartsWith("@") || item.StartsWith("#")) continue;
                // An item with a slash or a colon, or one that names no known type, is a child
                // path. A bare word becomes a component when a type of that name exists, and a
                // child of that name otherwise.
                if (item.Contains("/") || item.Contains(":") || TypeNamed(item) == null)
                {
                    string[] parts = item.Split(':');
                    Transform t = go.transform;
                    // Existing children are reused, so "bg/barBg" creates bg once with barBg under
                    // it, and a later item naming the same path adds to the same objects.
                    foreach (string name in parts[0].Split('/')) t = t.Find(name) ?? Node(name, t).transform;
                    // Types after the colon, joined by '+', all go on the last child:
                    // "CardBg:Image+Outline+Shadow" gives CardBg three components.
                    if (parts.Length > 1) foreach (string type in parts[1].Split('+')) AddFilled(t.gameObject, TypeNamed(type));
                }
                else if (go.GetComponent(TypeNamed(item)) == null) AddFilled(go, TypeNamed(item));
            }
        }

        static Component AddFilled(GameObject go, Type type)
        {
            Component c = go.AddComponent(type);
            // Fill runs for every MonoBehaviour added. For a type outside the game's assembly,
            // Fill's field walk stops at once, so only that type's hint entry applies.
            if (c is MonoBehaviour) Fill(c);
            return c;
        }

        /// <summary>Fills every serialized field still unset, as the hints say, or with a blank child
        /// named after the field holding the field's component, or a blank sprite.</summary>
        public static void Fill(Component c)
        {
            // The class's own entry (key "Class") is applied first, so the components and children
            // it names exist before the fields are filled.
            Apply(c.gameObject, HintOf(c.GetType().Name));
            List<FieldInfo> fields = new List<FieldInfo>();
            // Walks up the base types while they belong to the game's assembly, taking public
            // fields and [SerializeField] fields, the ones an inspector would show.
            for (Type t = c.GetType(); t != null && t.Assembly == typeof(GameMonoBehaviour).Assembly; t = t.BaseType)
                fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), true)));
            // A field's "@parent" is filled on demand inside FillField, so the order of fields in
            // the class does not decide the nesting.
            foreach (FieldInfo f in fields) FillField(c, f, fields);
        }

        static void FillField(Component c, FieldInfo f, List<FieldInfo> fields)
        {
            object value = f.GetValue(c);
            // Set references and non-empty arrays are kept. Anything assigned before Fill, or
            // already filled through another field's "@", is left alone. UnityEngine.Object's bool
            // conversion makes an unassigned reference count as unset.
            if (value is UnityEngine.Object && (UnityEngine.Object)value || value is Array && ((Array)value).Length > 0) return;
            string owner = f.DeclaringType.Name;
            // The entry is keyed by the declaring class, so an inherited field uses its base
            // class's entries.
            List<string> items = HintOf(owner + "." + f.Name).ToList();
            // A field's own "@" wins. Without one, the class's "*" items apply, minus
            // "@thisField", so the container named by "*" is not placed under itself. For example,
            // every dailyBonus field goes under dailyBonusContainer except dailyBonusContainer
            // itself.
            if (!items.Any(i => i.StartsWith("@"))) items.AddRange(HintOf(owner + ".*").Where(i => i != "@" + f.Name));
            Transform parent = c.transform;
            string parentItem = items.FirstOrDefault(i => i.StartsWith("@"));
            // A bare "@" keeps the owner's object as parent. "@name" fills the named field first,
            // recursively, and then parents under that field's object.
            if (parentItem != null && parentItem != "@")
            {
                // The named field must be among the fields collected by Fill, since First throws
                // when none matches.
                FieldInfo pf = fields.First(x => x.Name == parentItem.Substring(1));
                FillField(c, pf, fields);
                object p = pf.GetValue(c);
                parent = p is GameObject ? ((GameObject)p).transform : ((Component)p).transform;
            }
            // A template goes under Prefabs, whatever "@" says.
            if (items.Contains("~")) parent = prefabs.transform;
            Type type = f.FieldType;
            if (type.IsArray)
            {
                // An array needs a "#N" size; without one it stays empty.
                string size = items.FirstOrDefault(i => i.StartsWith("#"));
                if (size == null) return;
                Array arr = Array.CreateInstance(type.GetElementType(), int.Parse(size.Substring(1)));
                for (int i = 0; i < arr.Length; i++)
                    arr.SetValue(type.GetElementType() == typeof(Sprite) ? new Sprite { name = SpriteName(c, f, i) } : (object)AddFilled(Node(f.Name + i, parent), type.GetElementType()), i);
                f.SetValue(c, arr);
                return;
            }
            // A single sprite field gets a blank sprite named after the field, and no object.
            if (type == typeof(Sprite)) { f.SetValue(c, new Sprite { name = f.Name }); return; }
            // Fields that are neither GameObject nor Component references, and fields of abstract
            // types, are left unset.
            if (!(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) || type.IsAbstract) return;
            // With "." the field points at the owner's own object instead of a new child named
            // after the field.
            GameObject go = items.Contains(".") ? c.gameObject : Node(f.Name, parent);
            // Set inactive right after creation, before any component is added to it.
            if (items.Contains("-")) go.SetActive(false);
            // GameObject, Transform and RectTransform fields take the object itself. Any other
            // component type is added and filled.
            if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform)) f.SetValue(c, type == typeof(GameObject) ? (object)go : go.transform);
            else f.SetValue(c, AddFilled(go, type));
            // The field's items then add any further components and named children; for
            // Tables.tablePref this puts every listed table behaviour, each filled, on the one
            // template.
            Apply(go, items.ToArray());
        }

        /// <summary>Blank sprites are named after their field and index; a card's after the card it shows.</summary>
        static string SpriteName(Component c, FieldInfo f, int i)
        {
            // Sprites of other components are the field name plus the index, such as _sprites0.
            if (!(c is Card)) return f.Name + i;
            if (i == 36) return "__";
            // Indices 0 to 35 give the four suits of each rank in the first string, 36 is "__",
            // and 37 to 52 give the four suits of J, K, Q and T, which is why Card._cardSprites is
            // sized #53.
            string ranks = i < 36 ? "23456789A" : "JKQT";
            int n = i < 36 ? i : i - 37;
            // Worked examples: 0 gives "2C", 5 gives "3D" (rank index 1, suit index 1), and 41
            // gives "KC" (n = 4).
            return "" + ranks[n / 4] + "CDHS"[n % 4];
        }

        /// <summary>A button whose click calls a method of a component or a GameObject, as wired in the editor.</summary>
        public static Button Wire(string name, Transform parent, UnityEngine.Object target, string method, object argument = null)
        {
            // An existing child of that name is reused, so a closeBtn that Fill already created
            // gets the listener instead of a second button being made.
            Button b = parent.Find(name) != null ? parent.Find(name).GetComponent<Button>() : Add<Button>(name, parent);
            // Each call adds one more stored listener with its target, method name and optional
            // argument, so several actions can run from one click.
            b.onClick.AddPersistentListener(target, method, argument);
            return b;
        }

        static T Panel<T>(string name, Transform parent) where T : Component
        {
            T c = Add<T>(name, parent);
            // The usual way to place a panel when nothing needs setting before Fill.
            Fill(c);
            return c;
        }

        /// <summary>Scene 0: the connecting overlay, the login form with sign up and forgot password, the version label.</summary>
        static void BuildMain()
        {
            GameObject root = Node("Main", null, typeof(Canvas));
            // The root stays inactive until every field is set and is activated last, so the
            // scripts start with a complete scene.
            root.SetActive(false);
            Main main = root.AddComponent<Main>();
            root.AddComponent<GameSounds>();

            main.connectObj = Node("Connecting", root.transform);
            Label("ConnectingTxt", Node("GifBg", main.connectObj.transform).transform, "Connecting...");

            Login login = Add<Login>("LoginForm", root.transform);
            main.loginFrmObj = login.gameObject;
            // Fields set by hand before Fill are kept, because Fill skips references that are
            // already set.
            login.loginResponseContainer = Node("loginResponseContainer", login.transform);
            login.loginResponseTxt = Add<Text>("loginResponseTxt", login.loginResponseContainer.transform);

            Signup signup = Add<Signup>("Signup", login.transform);
            // Signup's container is its own object, so hiding the container hides the whole form.
            signup.signupContainer = signup.gameObject;
            signup.signupResponseContainer = Node("signupResponseContainer", signup.transform);
            signup.signupResponseTxt = Add<Text>("signupResponseTxt", signup.signupResponseContainer.transform);
            Fill(signup);
            // Login shares the signup's object and close button rather than getting blank children
            // of its own.
            login.signupContainer = signup.gameObject;
            login.signupCloseBtn = signup.signupCloseBtn;

            ForgotPassword forgot = Add<ForgotPassword>("ForgotPassword", login.transform);
            forgot.container = forgot.gameObject;
            Fill(forgot);
            // Clicking forgotPasswordBtn on the login form activates the ForgotPassword object.
            Wire("forgotPasswordBtn", login.transform, forgot.gameObject, "SetActive", true);
            Fill(login);

            Panel<GameVersion>("Version", root.transform);
            root.SetActive(true);
        }

        /// <summary>Scene 1: the lobby with its panels, and the tables canvas.</summary>
        static void BuildLobby()
        {
            GameObject root = Node("Lobby", null, typeof(Canvas));
            GameObject tablesRoot = Node("Tables", null, typeof(Canvas));
            root.SetActive(false);
            // Two roots, the lobby canvas and the tables canvas, both kept inactive until the end.
            tablesRoot.SetActive(false);
            Transform lobby = root.transform;
            root.AddComponent<GameSounds>();

            ResetPassword resetPwd = Add<ResetPassword>("ResetPassword", lobby);
            resetPwd.container = resetPwd.gameObject;
            Fill(resetPwd);
            // Lobby is added after ResetPassword exists, so its resetPwdContainer can point at
            // that object before Fill runs.
            Lobby lobbyScript = root.AddComponent<Lobby>();
            lobbyScript.resetPwdContainer = resetPwd.gameObject;
            lobbyScript.LoginCanvas = Add<Canvas>("LoginCanvas", lobby);
            Fill(lobbyScript);

            profile header = Panel<profile>("Header", lobby);
            dailyBonus bonus = Panel<dailyBonus>("DailyBonus", lobby);
            // Each panel's closeBtn sits under that panel's own container, so the names do not
            // collide in paths.
            Wire("closeBtn", bonus.dailyBonusContainer.transform, bonus.dailyBonusContainer, "SetActive", false);
            Welcome welcome = Panel<Welcome>("Welcome", lobby);
            Wire("closeBtn", welcome.WelcomeContainer.transform, welcome.WelcomeContainer, "SetActive", false);
            MyArenas arenas = Panel<MyArenas>("MyArenas", lobby);
            // The options box gets a button that shows the reset password form.
            Wire("resetPwdBtn", arenas.optionsContainerBox.transform, resetPwd.gameObject, "SetActive", true);
            Panel<gamesGrid>("Battles", lobby);
            Panel<quickplay>("QuickPlay", lobby);

            Dojo dojo = Add<Dojo>("Dojo", lobby);
            // Set before Fill so the container is the Dojo object itself; closeBtn and
            // RulesContainer come from Fill.
            dojo.DojoContainer = dojo.gameObject;
            Fill(dojo);
            Wire("closeBtn", dojo.transform, dojo.gameObject, "SetActive", false);
            Wire("closeBtn", dojo.RulesContainer.transform, dojo.RulesContainer, "SetActive", false);
            Wire("dojoBtn", lobby, dojo.gameObject, "SetActive", true);

            TopPlayersList top = Panel<TopPlayersList>("TopPlayers", lobby);
            top.gameObject.SetActive(false);
            // A single click both shows the list and calls openTopPlayersList(true).
            Wire("topPlayersBtn", lobby, top.gameObject, "SetActive", true).onClick.AddPersistentListener(top, "openTopPlayersList", true);
            Wire("closeBtn", top.transform, top.gameObject, "SetActive", false);
            string[] levels = { "lowBtn", "mediumBtn", "highBtn" };
            // Each level button passes its index: lowBtn 0, mediumBtn 1, highBtn 2.
            for (int i = 0; i < levels.Length; i++) Wire(levels[i], top.transform, top, "showArenaLevelTopPlayers", i);

            hallOfFameGrid fame = Panel<hallOfFameGrid>("HallOfFame", lobby);
            fame.gameObject.SetActive(false);
            Wire("hallOfFameBtn", lobby, fame.gameObject, "SetActive", true).onClick.AddPersistentListener(fame, "openHallOfFame", true);
            Wire("closeBtn", fame.transform, fame.gameObject, "SetActive", false);

            Panel<worldJackpot>("WorldJackpot", lobby);
            WorldJackpotWinner winner = Panel<WorldJackpotWinner>("JackpotWinner", lobby);
            // The winner panel's close button calls init rather than hiding an object.
            Wire("closeBtn", winner.WorldJackpotContainer.transform, winner, "init");
            AdminMessage admin = Panel<AdminMessage>("AdminMessage", lobby);
            Wire("closeBtn", admin.AdminContainer.transform, admin, "onCloseAdminMessageEvent");

            ContactSupport support = Panel<ContactSupport>("ContactSupport", lobby);
            // The same click shows the form and calls LoadContactSupport.
            Wire("contactSupportBtn", lobby, support.ContactSupportForm, "SetActive", true).onClick.AddPersistentListener(support, "LoadContactSupport");
            Wire("closeBtn", support.ContactSupportForm.transform, support.ContactSupportForm, "SetActive", false);
            Wire("closeBtn", support.PopupMessage.transform, support, "ClosePopupMessage");

            Panel<SoundOption>("Sound", lobby);
            Panel<GameVersion>("Version", lobby);

            IAPManager store = Panel<IAPManager>("Store", lobby);
            Wire("storeBtn", lobby, store, "ShowOrHideInAppStore", true);
            // Per the hints, currentBalanceTxt sits directly under _inAppStore and headerTxt under
            // _purchasedLoadContainer, so these parents are the two store panels.
            Transform storePanel = store.currentBalanceTxt.transform.parent;
            Wire("closeBtn", storePanel, store, "ShowOrHideInAppStore", false);
            Wire("closeBtn", store.headerTxt.transform.parent, store, "ClosePurchaseAppliedDialog");
            // The template field is private, so it is read by reflection; buyBtn is wired on the
            // template under Prefabs.
            GameObject item = store.GetType().GetField("_productItemPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(store) as GameObject;
            Wire("buyBtn", item.transform, item.GetComponent<IAPProductItem>(), "BuyItem");

            Panel<DebugTableLogs>("DebugLogs", lobby);

            GameObject companions = Node("Companions", lobby);
            // The companion picker starts hidden, and the header's select button shows it.
            companions.SetActive(false);
            for (int id = 1; id <= 6; id++)
            {
                GameCompanion tile = Add<GameCompanion>("Companion" + id, companions.transform);
                // Each tile's id, 1 to 6, is set before Fill.
                tile.AvatarId = id;
                Fill(tile);
            }
            header.CompanionSelectBtn.onClick.AddPersistentListener(companions, "SetActive", true);
            Wire("closeBtn", companions.transform, companions, "SetActive", false);

            Tables tables = tablesRoot.AddComponent<Tables>();
            // Tables gets both canvases before Fill fills the rest, including its table template.
            tables.LobbyCanvas = root.GetComponent<Canvas>();
            tables.TablesCanvas = tablesRoot.GetComponent<Canvas>();
            Fill(tables);
            // The template is adjusted after filling: a message for a low balance, the player's
            // own hand marked as playing, and seat positions 0 top, 1 right and 2 left on the
            // three hand sets.
            tables.tablePref.GetComponent<loadChips>().noCreditsTxt.text = "Your balance is too low for this table.";
            tables.tablePref.GetComponent<actions>().myHand.GetComponent<hand>().isPlayingHand = true;
            tablePlayersHandSets sets = tables.tablePref.GetComponent<tablePlayersHandSets>();
            // Each container's handSets child comes from its "handSets:playerHandSet" hint.
            sets.topHandSetContainer.transform.Find("handSets").GetComponent<playerHandSet>().position = 0;
            sets.rightHandSetContainer.transform.Find("handSets").GetComponent<playerHandSet>().position = 1;
            sets.leftHandSetContainer.transform.Find("handSets").GetComponent<playerHandSet>().position = 2;

            // Activated last, the lobby before the tables.
            root.SetActive(true);
            tablesRoot.SetActive(true);
        }
    }
}
