// Stand-in for the rules engine (IronCanis.match.IronMatch), the game's server and AI: no rules and no AI.
// It builds the first game state from the init data (a playmat and one player entity per seat, with its
// house and AI flag) or takes the one a resumed game saved, sends it through the dispatcher the client installs,
// records what the client writes (saving the game, its entity tree and the actions written, after each write), and
// lets a caller acting as the server Send any further message.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using AsmodeeNet.Foundation;
using Canis;
using Canis.attributes;
using Canis.entities;
using Canis.json;
using Canis.json.events;
using Canis.messages;
using Canis.messages.sequence;
using Canis.utils.ids;
using Canis.utils.localization;
using Google.Protobuf;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match.entities;
using IronCanis.networking.messages;
using IronCanis.networking.protobuf;
using iron.util;
using solnerex.core.match;
using UnityEngine;
using House = IronCanis.networking.protobuf.House;

namespace IronCanis.match
{
    public class IronMatch : Match
    {
        private static readonly FamilyHouses[] houseOrder =
        {
            FamilyHouses.Stark, FamilyHouses.Lannister, FamilyHouses.Baratheon, FamilyHouses.Greyjoy,
            FamilyHouses.Tyrell, FamilyHouses.Martell, FamilyHouses.Arryn,
        };

        private readonly int randomSeed;
        private readonly MatchThread thread;
        private readonly List<IronPlayer> players = new List<IronPlayer>();
        private System.Action<AccountID, SOLNEREXEvent> dispatcher;
        private EngineEntities entities;
        private long nextEntityID = 1;
        private bool firstStateSent;

        public IronMatch(int randomSeed)
        {
            this.randomSeed = randomSeed;
            thread = new MatchThread(this);
        }

        public event System.Action OnGameSave = () => { };

        // What the client wrote, in order.
        public List<object> Written { get; } = new List<object>();

        // The actions written, as the game's state holds them: those of the game resumed first.
        private readonly List<string> actions = new List<string>();

        // The scenario's rules, kept but not run.
        public Canis.actions.Action Scenario { get; private set; }

        public bool MatchDisposed { get; set; }

        public bool ReloadingMatch { get; set; }

        public GameID GameID => matchInitData.gameID;

        private IronMatchInitData ironInitData => (IronMatchInitData)matchInitData;

        public bool IsReconnect => ironInitData.IsReconnect;

        public bool IsTutorial => matchInitData.ValueForOption("isTutorial", "false") == "True";

        public bool IsCampaign => matchInitData.ValueForOption("isCampaign", "false") == "True";

        public bool IsTidesOfBattle => ironInitData.TidesOfBattle;

        public bool FeastForCrows => ironInitData.FeastForCrows;

        public bool IsVassalGame() => ironInitData.ironPlayers.Any(p => p.IsVassal);

        public override EntityComponent Playmat => entities.Playmat;

        public Entities Entities => entities;

        public AsmodeeMatch AsmodeeMatch { get; private set; }

        public ReadOnlyCollection<IronPlayer> TurnOrderedPlayers => players.AsReadOnly();

        public EntityComponent GetPlayerEntity(AccountID accountID)
        {
            return players.FirstOrDefault(p => p.OwningPlayerID == accountID);
        }

        public void SetMessageDispatcher(System.Action<AccountID, SOLNEREXEvent> dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        // Builds the playmat and the players from the init data; a reconnect takes the entity tree and the actions
        // of the state saved (an online game's from the game server), or, where it holds no tree, its players.
        public void Configure(MatchInitData matchInitData, Canis.actions.Action scenario)
        {
            this.matchInitData = matchInitData;
            Scenario = scenario;
            AsmodeeMatch = new AsmodeeMatch(ironInitData.ironGameState ?? (IsReconnect ? CoreApplication.Instance.ScalableServerManager.Server.Find(GameID._ID)?.Data.ToByteArray() : null));
            IronGameState saved = AsmodeeMatch.CurrentGameState;
            actions.AddRange((IEnumerable<string>)saved?.GameActions ?? ironInitData.GameActionsSnapshot ?? Enumerable.Empty<string>());
            entities = new EngineEntities();
            if (!string.IsNullOrEmpty(saved?.Entities))
            {
                entities.Load(saved.Entities);
                players.AddRange(entities.Playmat.Children.OfType<IronPlayer>());
                return;
            }
            EntityID playmat = add("Playmat", null, null, attributes =>
            {
                attributes.Set(TCAttributes.OnTurn.Factory(1));
                attributes.Set(IronAttributes.GameOver.Factory(false));
            });
            foreach (var (accountID, name, house, isAI) in seats())
            {
                add("Player" + (players.Count + 1), accountID, playmat, attributes =>
                {
                    attributes.Set(TCAttributes.Name.Factory(new LocalizableText(name)));
                    attributes.Set(IronAttributes.House.Factory((FamilyHouses?)house));
                    attributes.Set(TCAttributes.IsAIPlayer.Factory(isAI));
                });
                players.Add((IronPlayer)entities[new EntityID(nextEntityID - 1)]);
            }
            // The entity whose attributes carry a scenario's selection filter; no filter is set.
            add("SelectionAttrsEnt", null, playmat, attributes => { });
        }

        // Offline play against the computer: the AI seats would be played here; this stand-in has no AI. The
        // client gets the game's state as soon as it is set up.
        public void InitPVEGame()
        {
            SendFirstState();
        }

        // The first state goes to the client once, whichever of set-up, start or resume comes first.
        public void SendFirstState()
        {
            if (!firstStateSent)
            {
                firstStateSent = true;
                GetSerializedGameState();
            }
        }

        // Online play: the local player's side of the game on the game server, which keeps the game's state;
        // the client gets it as soon as it is set up.
        public void InitAsmodeeMatch(int localPlayerId)
        {
            AsmodeeMatch.Init(GameID._ID, localPlayerId);
            AsmodeeMatch.IsLiveGame = ironInitData.IsLiveGame;
            AsmodeeMatch.Store(gameState());
            SendFirstState();
        }

        // Runs the actions queued for the game; this stand-in has no rules, so it only sends the state.
        public void RunGameActionsQueue()
        {
            SendFirstState();
        }

        // The online game is over for this client.
        public void CleanupAsmodeeMatch()
        {
            AsmodeeMatch = null;
        }

        public void Start()
        {
            thread.Run();
        }

        public MatchThread GetThread(string name)
        {
            return thread;
        }

        // Sends the whole current state to the client.
        public void GetSerializedGameState()
        {
            Send(new SerializedGameState
            {
                GameID = GameID,
                PlayerAccounts = players.Select(p => p.OwningPlayerID).ToArray(),
                Entities = serialize(entities.Playmat),
            });
        }

        // Sends a message to the client as the server would (to one player's account, or to all), applying its
        // entity changes here first.
        public void Send(IGameMessage message, AccountID to = null)
        {
            switch (message)
            {
                case EntityAdded msg:
                    entities.Add(msg.EntityID, msg.OwningPlayerID, msg.ParentEntityID);
                    break;
                case EntityIntroduced msg:
                    entities.Introduce(msg.EntityID, msg.EntityName, msg.AttributeMap);
                    break;
                case EntityMoved msg:
                    entities[msg.DestinationID].AddChild(entities[msg.EntityID], msg.PositionInParent);
                    break;
                case EntityDestroyed msg:
                    entities.Remove(msg.EntityID);
                    break;
                case AttributeModified msg:
                    entities.ModifyAttribute(msg.EntityID, msg.Attribute);
                    break;
            }
            dispatcher(to, new SequenceMessage { GameID = GameID, Msg = message });
        }

        // An online game's state is kept by the game server, an offline one's in the save file.
        public void Write(object message)
        {
            Written.Add(message);
            actions.Add(JSON.ToJSON(message));
            if (AsmodeeMatch.Initialized)
            {
                AsmodeeMatch.Store(gameState());
            }
            else
            {
                save();
            }
        }

        public MatchResults GetMatchResults()
        {
            var results = new MatchResults();
            foreach (IronPlayer player in players.OrderByDescending(p => p.GetAttributeValue(IronAttributes.Score, 0)))
            {
                results.players.Add(new PlayerResults
                {
                    accountID = player.OwningPlayerID,
                    house = player.GetAttributeValue(IronAttributes.House, FamilyHouses.None),
                    castles = player.GetAttributeValue(IronAttributes.Score, 0),
                    didWin = results.players.Count == 0,
                });
            }
            return results;
        }

        public void DeleteGameState()
        {
            File.Delete(savePath);
        }

        // Where the game looks for the save: the skirmish's own file, else the scenario's.
        private string savePath => matchInitData.ValueForOption("Skirmish", "False") == "True" ? IronPaths.SkirmishSavePath : IronPaths.GetGamePath(ironInitData.scenarioID);

        private void save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(savePath));
            File.WriteAllBytes(savePath, gameState().ToByteArray());
            OnGameSave();
        }

        // The game's state: its configuration with each seat's house, its entity tree and the actions written.
        private IronGameState gameState()
        {
            var configuration = new IronGameConfiguration { TidesOfBattle = ironInitData.TidesOfBattle, CreatedBy = ironInitData.CreatedBy };
            foreach (IronPlayer player in players)
            {
                var house = (House)player.GetAttributeValue(IronAttributes.House, FamilyHouses.None);
                if (player.IsAI)
                {
                    configuration.AiPlayers.Add(new IronAIPlayer { AccountId = (int)player.OwningPlayerID._ID, House = house });
                }
                else
                {
                    configuration.HumanPlayers.Add(new IronHumanPlayer { PlayerId = (int)player.OwningPlayerID._ID, House = house });
                }
            }
            var state = new IronGameState { GameId = GameID._ID, Configuration = configuration, Entities = JSON.ToJSON(SavedEntity.Of(entities.Playmat)) };
            state.GameActions.AddRange(actions);
            return state;
        }

        // The seats: from the saved state on a reconnect that has one, else from the init data.
        private IEnumerable<(AccountID, string, FamilyHouses, bool)> seats()
        {
            var taken = new HashSet<FamilyHouses>();
            if (IsReconnect && ironInitData.ironGameState != null)
            {
                IronGameConfiguration saved = IronGameState.Parser.ParseFrom(ironInitData.ironGameState).Configuration;
                foreach (IronHumanPlayer human in saved.HumanPlayers)
                {
                    yield return (new AccountID(human.PlayerId), "Player", (FamilyHouses)human.House, false);
                }
                foreach (IronAIPlayer ai in saved.AiPlayers)
                {
                    yield return (new AccountID(ai.AccountId), "AI", (FamilyHouses)ai.House, true);
                }
                yield break;
            }
            foreach (IronPlayerMatchInitData seat in ironInitData.ironPlayers)
            {
                FamilyHouses house = seat.StartingHouse > FamilyHouses.None
                    ? seat.StartingHouse
                    : houseOrder.First(h => !taken.Contains(h) && ironInitData.ironPlayers.All(p => p.StartingHouse != h));
                taken.Add(house);
                // An AI seat without an account (a skirmish's, or the empty id a tutorial's and campaign's get) gets one of
                // its own here, by its seat.
                yield return (seat.accountID == null || seat.accountID == AccountID.Empty ? new AccountID(-taken.Count) : seat.accountID, seat.Name ?? "AI", house, seat.IsAI);
            }
        }

        private EntityID add(string name, AccountID owner, EntityID parent, System.Action<MutableAttributes> setAttributes)
        {
            var id = new EntityID(nextEntityID++);
            var attributes = new MutableAttributes();
            setAttributes(attributes);
            entities.Add(id, owner, parent);
            entities.Introduce(id, name, attributes);
            return id;
        }

        private static SerializedEntity serialize(EntityComponent entity)
        {
            var serialized = new SerializedEntity
            {
                EntityID = entity.EntityID,
                OwningPlayerID = entity.OwningPlayerID,
                EntityName = entity.EntityName,
                Attributes = new MutableAttributes(entity),
            };
            serialized.Children.AddRange(entity.Children.Select(serialize));
            return serialized;
        }

        // An entity as the saved state holds it: its id, owner, name, attribute values by key and the entities under it.
        private record SavedEntity(EntityID ID, AccountID Owner, string Name, Dictionary<int, object> Attributes, List<SavedEntity> Children)
        {
            // The attribute definitions the engine knows, by key.
            private static readonly Dictionary<int, AttributeDefinition> definitions = IronAttributes.Definitions
                .Concat(new AttributeDefinition[] { TCAttributes.Name, TCAttributes.IsAIPlayer, TCAttributes.OnTurn }).ToDictionary(d => d.Key);

            public static SavedEntity Of(EntityComponent entity) => new SavedEntity(entity.EntityID, entity.OwningPlayerID, entity.EntityName,
                entity.Where(a => a.Value != null).ToDictionary(a => a.Name, a => a.Value), entity.Children.Select(Of).ToList());

            public SerializedEntity Serialized()
            {
                var attributes = new MutableAttributes();
                foreach (var (key, value) in Attributes)
                {
                    attributes.Set(definitions[key].FromJSON((JsonElement)value));
                }
                var serialized = new SerializedEntity { EntityID = ID, OwningPlayerID = Owner, EntityName = Name, Attributes = attributes };
                serialized.Children.AddRange(Children.Select(child => child.Serialized()));
                return serialized;
            }
        }

        // The engine's own entity tree; the playmat's direct children owned by an account are players.
        private class EngineEntities : Entities
        {
            // The tree a saved state holds, in place of a new one.
            public void Load(string json)
            {
                JSON.Deserialize(json, out SavedEntity playmat);
                initialize(playmat.Serialized());
            }

            protected override EntityComponent createEntity(EntityID id, AccountID owningPlayerID, EntityComponent parent)
            {
                if (parent == null)
                {
                    return new IronPlaymat(id, owningPlayerID, new MutableAttributes());
                }
                return owningPlayerID != null && parent.Parent == null
                    ? new IronPlayer(id, owningPlayerID, new MutableAttributes())
                    : new EntityComponent(id, owningPlayerID, new MutableAttributes());
            }
        }
    }
}
