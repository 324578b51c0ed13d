    /*
     * Orders and converts family houses. FamilyHouseSortComparer compares entity components by
     * their House attribute: ranked houses come first in a fixed order, then unranked houses, and
     * one chosen priority house after all of them. FamilyHouseUtil converts between the networking
     * protobuf House enum and FamilyHouses in both directions. It also collects the houses a match
     * already uses from its AI players, human players and pregame records.
     */
    using System.Collections.Generic;
    using com.daysofwonder.async;
    using solnerex.core.match;
    using IronCanis.data;

    namespace iron.util
    {
        /// <summary>
        /// Equality and hashing look only at the House attribute, so components of the same house
        /// count as equal in hash sets and dictionaries; a null component counts as having no
        /// house.
        /// </summary>
        public class FamilyHouseSortComparer : EqualityComparer<EntityComponent>, IComparer<EntityComponent>
        {
            /// <summary>
            /// Ranks Tavern 1 up to Khan 6; every other house, None included, gets int.MaxValue and
            /// sorts after them.
            /// </summary>
            public static int GetHouseValue(FamilyHouses house)
            {
                switch(house)
                {
                    case FamilyHouses.Tavern:
                        return 1;
                    case FamilyHouses.Theatre:
                        return 2;
                    case FamilyHouses.College:
                        return 3;
                    case FamilyHouses.Observatory:
                        return 4;
                    case FamilyHouses.Palace:
                        return 5;
                    case FamilyHouses.Khan:
                        return 6;
                }

                return int.MaxValue;
            }

            /// <summary>
            /// The house that Compare places after all other houses.
            /// </summary>
            private readonly FamilyHouses priorityHouse;

            public FamilyHouseSortComparer (FamilyHouses priorityHouse)
            {
                this.priorityHouse = priorityHouse;
            }

            /// <summary>
            /// Two components without a House value, or two nulls, are equal.
            /// </summary>
            public override bool Equals (EntityComponent x, EntityComponent y)
            {
                FamilyHouses? xHouse = x?.GetAttribute(IronCanis.data.attributes.IronAttributes.House).Value;
                FamilyHouses? yHouse = y?.GetAttribute(IronCanis.data.attributes.IronAttributes.House).Value;
                return xHouse == yHouse;
            }

            /// <summary>
            /// Equal houses give equal ranks, which keeps hashes consistent with Equals; all
            /// unranked houses, and a missing house, share the int.MaxValue hash.
            /// </summary>
            public override int GetHashCode (EntityComponent obj)
            {
                FamilyHouses? house = obj?.GetAttribute(IronCanis.data.attributes.IronAttributes.House).Value;
                return GetHouseValue(house ?? FamilyHouses.None);
            }

            public int Compare (EntityComponent x, EntityComponent y)
            {
                FamilyHouses? xHouse = x?.GetAttribute(IronCanis.data.attributes.IronAttributes.House).Value;
                FamilyHouses? yHouse = y?.GetAttribute(IronCanis.data.attributes.IronAttributes.House).Value;

                // When exactly one side is the priority house, that side compares greater and
                // sorts last ascending. With priority Palace, Palace against Tavern returns 1 and
                // Tavern against Palace returns -1.
                if(xHouse == priorityHouse && yHouse != priorityHouse)
                {
                    return 1;
                }
                else if(xHouse != priorityHouse && yHouse == priorityHouse)
                {
                    return -1;
                }

                // Ranks lie between 1 and int.MaxValue, so the difference cannot overflow. College
                // against Tavern gives 3 - 1 = 2, and Tavern against an unranked house gives 1 -
                // int.MaxValue, still negative.
                return GetHouseValue(xHouse ?? FamilyHouses.None) - GetHouseValue(yHouse ?? FamilyHouses.None);
            }
        }

        public static class FamilyHouseUtil
        {
            /// <summary>
            /// Any other network house, including SPECTATOR, maps to None.
            /// </summary>
            public static FamilyHouses GetFamilyHouseForProtobufHouse(IronCanis.networking.protobuf.House house)
            {
                // Named houses are matched by name first, so their numbers in the two enums do not
                // matter.
                switch(house)
                {
                    case IronCanis.networking.protobuf.House.KHAN:
                        return FamilyHouses.Khan;
                    case IronCanis.networking.protobuf.House.PALACE:
                        return FamilyHouses.Palace;
                    case IronCanis.networking.protobuf.House.OBSERVATORY:
                        return FamilyHouses.Observatory;
                    case IronCanis.networking.protobuf.House.COLLEGE:
                        return FamilyHouses.College;
                    case IronCanis.networking.protobuf.House.THEATRE:
                        return FamilyHouses.Theatre;
                    case IronCanis.networking.protobuf.House.TAVERN:
                        return FamilyHouses.Tavern;
                    case IronCanis.networking.protobuf.House.INDEPENDENT:
                        return FamilyHouses.Independent;
                }

                // The houses of this game, Stark to Tully, stand under the same numbers in both.
                if (house >= IronCanis.networking.protobuf.House.Stark && house <= IronCanis.networking.protobuf.House.Tully) return (FamilyHouses)(int)house;
                return FamilyHouses.None;
            }

            /// <summary>
            /// None, Neutral and any other house map to SPECTATOR.
            /// </summary>
            public static IronCanis.networking.protobuf.House GetProtobufHouseForFamilyHouse(this FamilyHouses house)
            {
                switch(house)
                {
                    case FamilyHouses.Khan:
                        return IronCanis.networking.protobuf.House.KHAN;
                    case FamilyHouses.Palace:
                        return IronCanis.networking.protobuf.House.PALACE;
                    case FamilyHouses.Observatory:
                        return IronCanis.networking.protobuf.House.OBSERVATORY;
                    case FamilyHouses.College:
                        return IronCanis.networking.protobuf.House.COLLEGE;
                    case FamilyHouses.Theatre:
                        return IronCanis.networking.protobuf.House.THEATRE;
                    case FamilyHouses.Tavern:
                        return IronCanis.networking.protobuf.House.TAVERN;
                    case FamilyHouses.Independent:
                        return IronCanis.networking.protobuf.House.INDEPENDENT;
                }

                // Mirrors the range check in GetFamilyHouseForProtobufHouse and relies on the same
                // shared numbering for Stark to Tully.
                if (house >= FamilyHouses.Stark && house <= FamilyHouses.Tully) return (IronCanis.networking.protobuf.House)(int)house;
                return IronCanis.networking.protobuf.House.SPECTATOR;
            }

            /// <summary>
            /// The set removes repeats. A player whose house has no FamilyHouses counterpart, such
            /// as a spectator, adds None to the result.
            /// </summary>
            public static HashSet<FamilyHouses> GetConsumedHousesForMatch(IEnumerable<IronCanis.networking.protobuf.IronHumanPlayer> humanPlayers, IEnumerable<IronCanis.networking.protobuf.IronAIPlayer> aiPlayers, IEnumerable<PlayerPregameData> userData)
            {
                HashSet<FamilyHouses> consumedHouses = new HashSet<FamilyHouses>();
                foreach(IronCanis.networking.protobuf.IronAIPlayer aiPlayer in aiPlayers)
                {
                    FamilyHouses house = GetFamilyHouseForProtobufHouse(aiPlayer.House);
                    consumedHouses.Add(house);
                }

                foreach(IronCanis.networking.protobuf.IronHumanPlayer humanPlayer in humanPlayers)
                {
                    FamilyHouses house = GetFamilyHouseForProtobufHouse(humanPlayer.House);
                    consumedHouses.Add(house);
                }

                foreach(PlayerPregameData pregameData in userData)
                {
                    // Each pregame record's Data is parsed as an IronHumanPlayer; ParseFrom throws
                    // on malformed data, and nothing here catches it.
                    IronCanis.networking.protobuf.IronHumanPlayer matchData = IronCanis.networking.protobuf.IronHumanPlayer.Parser.ParseFrom(pregameData.Data);
                    consumedHouses.Add(GetFamilyHouseForProtobufHouse(matchData.House));
                }
                return consumedHouses;
            }
        }
    }
