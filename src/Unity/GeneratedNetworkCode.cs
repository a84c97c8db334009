/*
 * Converts GameSettings, OrderList, Order, CheckSum and ChatMessage values to and from the byte
 * stream of Unity's NetworkWriter and NetworkReader. Each array helper sends a 16-bit element
 * count followed by the elements. Each reader consumes fields in exactly the order its matching
 * writer emits them, so both sides must change together. Integer fields use the packed unsigned
 * encodings: signed values are cast to unsigned on write and cast back on read. Composite writers
 * call the array helpers, and the OrderList array helpers call the single OrderList reader or
 * writer once per element.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class GeneratedNetworkCode
    {
        /// <summary>
        /// Reads the format that every uint array writer here produces: a 16-bit count, then that
        /// many packed values, so at most 65535 elements fit.
        /// </summary>
        public static uint[] _ReadArrayUInt32_None(NetworkReader reader)
        {
            var num = reader.ReadUInt16();
            // A zero count yields an empty array, never null, so an array written as null arrives
            // as an empty one.
            if (num == 0)
            {
                return new uint[0];
            }
            var array = new uint[num];
            for (var i = 0; i < num; i++)
            {
                // Packed values take a variable number of bytes, so elements can only be read one
                // after another.
                array[i] = reader.ReadPackedUInt32();
            }
            return array;
        }

        /// <summary>
        /// Reads the arrays sent by every _WriteArrayInt32_ helper in this class, since they all
        /// share the count-plus-packed-uint format.
        /// </summary>
        public static int[] _ReadArrayInt32_None(NetworkReader reader)
        {
            var num = reader.ReadUInt16();
            if (num == 0)
            {
                return new int[0];
            }
            var array = new int[num];
            for (var i = 0; i < num; i++)
            {
                // The cast back to int restores negative values: -1 is written as 4294967295 and
                // comes back as -1.
                array[i] = (int) reader.ReadPackedUInt32();
            }
            return array;
        }

        /// <summary>
        /// Reads a 16-bit count followed by that many strings; this is the reader for all of the
        /// string array writers here.
        /// </summary>
        public static string[] _ReadArrayString_None(NetworkReader reader)
        {
            var num = reader.ReadUInt16();
            if (num == 0)
            {
                return new string[0];
            }
            var array = new string[num];
            for (var i = 0; i < num; i++)
            {
                array[i] = reader.ReadString();
            }
            return array;
        }

        /// <summary>
        /// Same layout with packed 64-bit elements; used for the Steam ids and the published item
        /// ids.
        /// </summary>
        public static ulong[] _ReadArrayUInt64_None(NetworkReader reader)
        {
            var num = reader.ReadUInt16();
            if (num == 0)
            {
                return new ulong[0];
            }
            var array = new ulong[num];
            for (var i = 0; i < num; i++)
            {
                array[i] = reader.ReadPackedUInt64();
            }
            return array;
        }

        /// <summary>
        /// Rebuilds GameSettings by reading fields in the exact sequence _WriteGameSettings_None
        /// writes them. The stream carries no tags or field names, so a single field out of place
        /// shifts every later value.
        /// </summary>
        public static GameSettings _ReadGameSettings_None(NetworkReader reader)
        {
            // Object initializer assignments run top to bottom, which is what fixes the read order
            // here.
            return new GameSettings
            {
                mapSizeId = (int)reader.ReadPackedUInt32(),
                activeAIDifficultyIndex = (int)reader.ReadPackedUInt32(),
                numberOfAIPlayers = (int)reader.ReadPackedUInt32(),
                multiplayerSeedIsFixed = (int)reader.ReadPackedUInt32(),
                multiplayerSeed = reader.ReadPackedUInt32(),
                gameStepsPerLockStepInitial = (int)reader.ReadPackedUInt32(),
                gameModeId = (int)reader.ReadPackedUInt32(),
                checkSumDetailLevel = (int)reader.ReadPackedUInt32(),
                checkSumParameters = reader.ReadBytesAndSize(),
                hostPlayerNetIdValue = reader.ReadPackedUInt32(),
                playerNetNetids = GeneratedNetworkCode._ReadArrayUInt32_None(reader),
                playerNetPlayerIds = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                playerNetRaceIds = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                playerNetTeams = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                playerNetHandicapFactors = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                playerNetDiscordNamesAndTags = GeneratedNetworkCode._ReadArrayString_None(reader),
                playerNetNames = GeneratedNetworkCode._ReadArrayString_None(reader),
                playerNetSteamIds = GeneratedNetworkCode._ReadArrayUInt64_None(reader),
                playerNetPvpRatings = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                playerNetDLCs = GeneratedNetworkCode._ReadArrayString_None(reader),
                coopMode = (int)reader.ReadPackedUInt32(),
                mirrorMapMode = (int)reader.ReadPackedUInt32(),
                activePlayersAllVisible = (int)reader.ReadPackedUInt32(),
                testResources = (int)reader.ReadPackedUInt32(),
                selectedTerrainTypeSetId = (int)reader.ReadPackedUInt32(),
                raceChoiceType = (int)reader.ReadPackedUInt32(),
                oneOverWorldLifeMode = (int)reader.ReadPackedUInt32(),
                matchIsOngoing = (int)reader.ReadPackedUInt32(),
                gameSpeed = (int)reader.ReadPackedUInt32(),
                playerNetIdOfDedicatedServer = reader.ReadPackedUInt32(),
                playerNetIdOfHasHostRights = reader.ReadPackedUInt32(),
                password = reader.ReadString(),
                dediServerCanHavePassword = (int)reader.ReadPackedUInt32(),
                lobbyName = reader.ReadString(),
                mapName = reader.ReadString(),
                multipleMatchesCurrent = (int)reader.ReadPackedUInt32(),
                multipleMatchesMax = (int)reader.ReadPackedUInt32(),
                popLimit = (int)reader.ReadPackedUInt32(),
                cheatsAllowed = (byte)reader.ReadPackedUInt32(),
                baseTime = (int)reader.ReadPackedUInt32(),
                unitTime = (int)reader.ReadPackedUInt32(),
                timeLimitEnabled = (int)reader.ReadPackedUInt32(),
                seeAIMoves = (int)reader.ReadPackedUInt32(),
                publishedItemIDS = GeneratedNetworkCode._ReadArrayUInt64_None(reader)
            };
        }

        /// <summary>
        /// Writes a 16-bit element count, then each value packed. A null array is sent as count 0
        /// and is read back as an empty array.
        /// </summary>
        public static void _WriteArrayUInt32_None(NetworkWriter writer, uint[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            // The length is sent as a 16-bit value to match the ReadUInt16 on the reading side.
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32(value[num2]);
            }
        }

        /// <summary>
        /// Signed values are cast to uint before packing. Small non-negative numbers stay short,
        /// while any negative number becomes a large unsigned value and takes the longest encoding.
        /// </summary>
        public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Produces the same bytes as _WriteArrayInt32_None and is read with _ReadArrayInt32_None;
        /// only the name differs, tying it to the race id field.
        /// </summary>
        public static void _WriteArrayInt32_RaceIds(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Same int array format, here for team numbers; read back with _ReadArrayInt32_None.
        /// </summary>
        public static void _WriteArrayInt32_Teams(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Same int array format, for handicap factors; read back with _ReadArrayInt32_None.
        /// </summary>
        public static void _WriteArrayInt32_HandicapFactors(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Writes a 16-bit count and each string in turn; paired with _ReadArrayString_None.
        /// </summary>
        public static void _WriteArrayString_None(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.Write(value[num2]);
            }
        }

        /// <summary>
        /// Same string array format as _WriteArrayString_None, used for player names.
        /// </summary>
        public static void _WriteArrayString_Names(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.Write(value[num2]);
            }
        }

        /// <summary>
        /// Writes a count and packed 64-bit values; paired with _ReadArrayUInt64_None.
        /// </summary>
        public static void _WriteArrayUInt64_None(NetworkWriter writer, ulong[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt64(value[num2]);
            }
        }

        /// <summary>
        /// Same int array format, for PvP ratings.
        /// </summary>
        public static void _WriteArrayInt32_PvpRatings(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Same string array format, for the DLC list.
        /// </summary>
        public static void _WriteArrayString_DLCs(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.Write(value[num2]);
            }
        }

        /// <summary>
        /// Same 64-bit array format, for published item ids, which are the last field GameSettings
        /// writes.
        /// </summary>
        public static void _WriteArrayUInt64_PublishedItemIds(NetworkWriter writer, ulong[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt64(value[num2]);
            }
        }

        /// <summary>
        /// Writes every GameSettings field in a fixed sequence that _ReadGameSettings_None mirrors
        /// line for line. Adding, removing or reordering a field needs the same change in the
        /// reader, or every following field is misread.
        /// </summary>
        public static void _WriteGameSettings_None(NetworkWriter writer, GameSettings value)
        {
            writer.WritePackedUInt32((uint)value.mapSizeId);
            writer.WritePackedUInt32((uint)value.activeAIDifficultyIndex);
            writer.WritePackedUInt32((uint)value.numberOfAIPlayers);
            writer.WritePackedUInt32((uint)value.multiplayerSeedIsFixed);
            // multiplayerSeed is already unsigned, so it is written without a cast, as are the net
            // id values further down.
            writer.WritePackedUInt32(value.multiplayerSeed);
            writer.WritePackedUInt32((uint)value.gameStepsPerLockStepInitial);
            writer.WritePackedUInt32((uint)value.gameModeId);
            writer.WritePackedUInt32((uint)value.checkSumDetailLevel);
            // WriteBytesFull sends a length-prefixed byte array, which the reader takes back with
            // ReadBytesAndSize at the same position.
            writer.WriteBytesFull(value.checkSumParameters);
            writer.WritePackedUInt32(value.hostPlayerNetIdValue);
            // Each player array carries its own count, so the reader does not need the number of
            // players in advance.
            GeneratedNetworkCode._WriteArrayUInt32_None(writer, value.playerNetNetids);
            GeneratedNetworkCode._WriteArrayInt32_None(writer, value.playerNetPlayerIds);
            GeneratedNetworkCode._WriteArrayInt32_RaceIds(writer, value.playerNetRaceIds);
            GeneratedNetworkCode._WriteArrayInt32_Teams(writer, value.playerNetTeams);
            GeneratedNetworkCode._WriteArrayInt32_HandicapFactors(writer, value.playerNetHandicapFactors);
            GeneratedNetworkCode._WriteArrayString_None(writer, value.playerNetDiscordNamesAndTags);
            GeneratedNetworkCode._WriteArrayString_Names(writer, value.playerNetNames);
            GeneratedNetworkCode._WriteArrayUInt64_None(writer, value.playerNetSteamIds);
            GeneratedNetworkCode._WriteArrayInt32_PvpRatings(writer, value.playerNetPvpRatings);
            GeneratedNetworkCode._WriteArrayString_DLCs(writer, value.playerNetDLCs);
            writer.WritePackedUInt32((uint)value.coopMode);
            writer.WritePackedUInt32((uint)value.mirrorMapMode);
            writer.WritePackedUInt32((uint)value.activePlayersAllVisible);
            writer.WritePackedUInt32((uint)value.testResources);
            writer.WritePackedUInt32((uint)value.selectedTerrainTypeSetId);
            writer.WritePackedUInt32((uint)value.raceChoiceType);
            writer.WritePackedUInt32((uint)value.oneOverWorldLifeMode);
            writer.WritePackedUInt32((uint)value.matchIsOngoing);
            writer.WritePackedUInt32((uint)value.gameSpeed);
            writer.WritePackedUInt32(value.playerNetIdOfDedicatedServer);
            writer.WritePackedUInt32(value.playerNetIdOfHasHostRights);
            // Strings use the writer's own string encoding, and the reader calls ReadString at the
            // same position.
            writer.Write(value.password);
            writer.WritePackedUInt32((uint)value.dediServerCanHavePassword);
            writer.Write(value.lobbyName);
            writer.Write(value.mapName);
            writer.WritePackedUInt32((uint)value.multipleMatchesCurrent);
            writer.WritePackedUInt32((uint)value.multipleMatchesMax);
            writer.WritePackedUInt32((uint)value.popLimit);
            // cheatsAllowed is widened to uint for packing and narrowed back to byte on read.
            writer.WritePackedUInt32((uint)value.cheatsAllowed);
            writer.WritePackedUInt32((uint)value.baseTime);
            writer.WritePackedUInt32((uint)value.unitTime);
            writer.WritePackedUInt32((uint)value.timeLimitEnabled);
            writer.WritePackedUInt32((uint)value.seeAIMoves);
            GeneratedNetworkCode._WriteArrayUInt64_PublishedItemIds(writer, value.publishedItemIDS);
        }

        /// <summary>
        /// Reads one OrderList in the sequence _WriteOrderList_None writes it. Here orderType and b
        /// are byte arrays, unlike the single bytes in Order.
        /// </summary>
        public static OrderList _ReadOrderList_None(NetworkReader reader)
        {
            // As in _ReadGameSettings_None, the initializer order is the wire order.
            return new OrderList
            {
                lockStepId = (int)reader.ReadPackedUInt32(),
                playerNetId = (int)reader.ReadPackedUInt32(),
                playerIdInCasePlayerNetNotExist = (byte)reader.ReadPackedUInt32(),
                orderType = reader.ReadBytesAndSize(),
                i1 = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                i2 = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                b = reader.ReadBytesAndSize(),
                xTimesK = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                yTimesK = GeneratedNetworkCode._ReadArrayInt32_None(reader),
                idsCombined = GeneratedNetworkCode._ReadArrayString_None(reader),
                networkAverage = (int)reader.ReadPackedUInt32(),
                runtimeAverage = (int)reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// Reads a count, then calls _ReadOrderList_None once per element; a zero count gives an
        /// empty array.
        /// </summary>
        public static OrderList[] _ReadArrayOrderList_None(NetworkReader reader)
        {
            var num = reader.ReadUInt16();
            if (num == 0)
            {
                return new OrderList[0];
            }
            var array = new OrderList[num];
            for (var i = 0; i < num; i++)
            {
                array[i] = GeneratedNetworkCode._ReadOrderList_None(reader);
            }
            return array;
        }

        /// <summary>
        /// Reads a CheckSum field by field in the sequence _WriteCheckSum_None writes it.
        /// </summary>
        public static CheckSum _ReadCheckSum_None(NetworkReader reader)
        {
            CheckSum checkSum = new CheckSum();
            // sum and thingHps travel as packed unsigned 64-bit values and are cast back to long,
            // which restores negative totals.
            checkSum.sum = (long)reader.ReadPackedUInt64();
            checkSum.allThingsCount = (int)reader.ReadPackedUInt32();
            checkSum.playerThingsCounts = GeneratedNetworkCode._ReadArrayInt32_None(reader);
            checkSum.resourcesTotal = (int)reader.ReadPackedUInt32();
            checkSum.thingPositions = (int)reader.ReadPackedUInt32();
            checkSum.thingHps = (long)reader.ReadPackedUInt64();
            checkSum.pastOrdersCount = (int)reader.ReadPackedUInt32();
            checkSum.pastOrdersSum = (int)reader.ReadPackedUInt32();
            checkSum.lastRandomRange = (int)reader.ReadPackedUInt32();
            // The string fields sit between packed integers at the same positions as in the
            // writer, so the positions of these lines must match it.
            checkSum.lastRandomCaller = reader.ReadString();
            checkSum.gameStepId = (int)reader.ReadPackedUInt32();
            checkSum.lastCreatedThingIdsSum = (int)reader.ReadPackedUInt32();
            checkSum.lastDestroyedThingIdsSum = (int)reader.ReadPackedUInt32();
            checkSum.thingAbilityEffectIdSum = (int)reader.ReadPackedUInt32();
            checkSum.str = reader.ReadString();
            return checkSum;
        }

        /// <summary>
        /// Same int array format, for the i1 values of an OrderList.
        /// </summary>
        public static void _WriteArrayInt32_OrderI1(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Same int array format, for the i2 values of an OrderList.
        /// </summary>
        public static void _WriteArrayInt32_OrderI2(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Same int array format, for the xTimesK values of an OrderList.
        /// </summary>
        public static void _WriteArrayInt32_XTimesK(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Same int array format, for the yTimesK values of an OrderList.
        /// </summary>
        public static void _WriteArrayInt32_YTimesK(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Same string array format, for idsCombined; read back with _ReadArrayString_None.
        /// </summary>
        public static void _WriteArrayString_IdsCombined(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.Write(value[num2]);
            }
        }

        /// <summary>
        /// Writes one OrderList; the field sequence must stay identical to the one in
        /// _ReadOrderList_None.
        /// </summary>
        public static void _WriteOrderList_None(NetworkWriter writer, OrderList value)
        {
            writer.WritePackedUInt32((uint)value.lockStepId);
            writer.WritePackedUInt32((uint)value.playerNetId);
            writer.WritePackedUInt32((uint)value.playerIdInCasePlayerNetNotExist);
            // orderType and b are whole byte arrays, each sent with its length so the reader can
            // tell where they end.
            writer.WriteBytesFull(value.orderType);
            GeneratedNetworkCode._WriteArrayInt32_OrderI1(writer, value.i1);
            GeneratedNetworkCode._WriteArrayInt32_OrderI2(writer, value.i2);
            writer.WriteBytesFull(value.b);
            GeneratedNetworkCode._WriteArrayInt32_XTimesK(writer, value.xTimesK);
            GeneratedNetworkCode._WriteArrayInt32_YTimesK(writer, value.yTimesK);
            GeneratedNetworkCode._WriteArrayString_IdsCombined(writer, value.idsCombined);
            writer.WritePackedUInt32((uint)value.networkAverage);
            writer.WritePackedUInt32((uint)value.runtimeAverage);
        }

        /// <summary>
        /// Writes a count and then each OrderList in turn; a null array becomes count 0 and is read
        /// back as empty.
        /// </summary>
        public static void _WriteArrayOrderList_None(NetworkWriter writer, OrderList[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                // The elements are written back to back with no per-element length, so the reader
                // depends on _ReadOrderList_None consuming exactly what was written.
                GeneratedNetworkCode._WriteOrderList_None(writer, value[num2]);
            }
        }

        /// <summary>
        /// Same int array format, for the per-player thing counts in a CheckSum.
        /// </summary>
        public static void _WriteArrayInt32_PlayerThingsCounts(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Writes a CheckSum in the sequence _ReadCheckSum_None expects.
        /// </summary>
        public static void _WriteCheckSum_None(NetworkWriter writer, CheckSum value)
        {
            // The signed long is cast to ulong so it fits the packed 64-bit encoding; the reader
            // casts it back.
            writer.WritePackedUInt64((ulong)value.sum);
            writer.WritePackedUInt32((uint)value.allThingsCount);
            GeneratedNetworkCode._WriteArrayInt32_PlayerThingsCounts(writer, value.playerThingsCounts);
            writer.WritePackedUInt32((uint)value.resourcesTotal);
            writer.WritePackedUInt32((uint)value.thingPositions);
            writer.WritePackedUInt64((ulong)value.thingHps);
            writer.WritePackedUInt32((uint)value.pastOrdersCount);
            writer.WritePackedUInt32((uint)value.pastOrdersSum);
            writer.WritePackedUInt32((uint)value.lastRandomRange);
            writer.Write(value.lastRandomCaller);
            writer.WritePackedUInt32((uint)value.gameStepId);
            writer.WritePackedUInt32((uint)value.lastCreatedThingIdsSum);
            writer.WritePackedUInt32((uint)value.lastDestroyedThingIdsSum);
            writer.WritePackedUInt32((uint)value.thingAbilityEffectIdSum);
            writer.Write(value.str);
        }

        /// <summary>
        /// Produces the same bytes as _WriteArrayOrderList_None, so either can be paired with
        /// _ReadArrayOrderList_None.
        /// </summary>
        public static void _WriteArrayOrderList_Alt(NetworkWriter writer, OrderList[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                GeneratedNetworkCode._WriteOrderList_None(writer, value[num2]);
            }
        }

        /// <summary>
        /// Reads a ChatMessage: a packed player id, two strings, a float, then a packed recipient
        /// id.
        /// </summary>
        public static ChatMessage _ReadChatMessage_None(NetworkReader reader)
        {
            return new ChatMessage
            {
                playerId = (int)reader.ReadPackedUInt32(),
                playerName = reader.ReadString(),
                text = reader.ReadString(),
                receivedMomentAppRuntime = reader.ReadSingle(),
                recipentId = (int)reader.ReadPackedUInt32()
            };
        }

        public static void _WriteChatMessage_None(NetworkWriter writer, ChatMessage value)
        {
            writer.WritePackedUInt32((uint)value.playerId);
            writer.Write(value.playerName);
            writer.Write(value.text);
            // The float is written as a fixed four-byte value, not a packed one, and is read back
            // with ReadSingle.
            writer.Write(value.receivedMomentAppRuntime);
            writer.WritePackedUInt32((uint)value.recipentId);
        }

        /// <summary>
        /// Reads a single Order. Unlike OrderList, orderType and b are single bytes sent as packed
        /// values, and ids is the only array.
        /// </summary>
        public static Order _ReadOrder_None(NetworkReader reader)
        {
            Order order = new Order();
            order.lockStepId = (int)reader.ReadPackedUInt32();
            order.playerNetId = (int)reader.ReadPackedUInt32();
            order.playerIdInCasePlayerNetNotExist = (byte)reader.ReadPackedUInt32();
            // The narrowing casts to byte mirror the widening casts in _WriteOrder_None.
            order.orderType = (byte)reader.ReadPackedUInt32();
            order.i1 = (int)reader.ReadPackedUInt32();
            order.i2 = (int)reader.ReadPackedUInt32();
            order.b = (byte)reader.ReadPackedUInt32();
            order.xTimesK = (int)reader.ReadPackedUInt32();
            order.yTimesK = (int)reader.ReadPackedUInt32();
            // ids is read with the shared int array reader, so ids written as null arrives as an
            // empty array.
            order.ids = GeneratedNetworkCode._ReadArrayInt32_None(reader);
            return order;
        }

        /// <summary>
        /// Same int array format, for the ids of a single Order.
        /// </summary>
        public static void _WriteArrayInt32_OrderIds(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            var num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1)
            {
                writer.WritePackedUInt32((uint)value[num2]);
            }
        }

        /// <summary>
        /// Writes one Order in the field sequence _ReadOrder_None reads it.
        /// </summary>
        public static void _WriteOrder_None(NetworkWriter writer, Order value)
        {
            writer.WritePackedUInt32((uint)value.lockStepId);
            writer.WritePackedUInt32((uint)value.playerNetId);
            writer.WritePackedUInt32((uint)value.playerIdInCasePlayerNetNotExist);
            // Byte fields are widened to uint so they share the packed encoding with the integer
            // fields.
            writer.WritePackedUInt32((uint)value.orderType);
            writer.WritePackedUInt32((uint)value.i1);
            writer.WritePackedUInt32((uint)value.i2);
            writer.WritePackedUInt32((uint)value.b);
            writer.WritePackedUInt32((uint)value.xTimesK);
            writer.WritePackedUInt32((uint)value.yTimesK);
            GeneratedNetworkCode._WriteArrayInt32_OrderIds(writer, value.ids);
        }
    }
}
