    /*
     * Turns int and long values into Guids by packing the number into the leading Guid fields and
     * filling the other fields with fixed constants.
     */
    using System;
    using solnerex.core.Unity.debug.log;
    using Canis.collections;
    using Canis.json;
    using Canis.logging;
    using Canis.utils.localization;
    using IronCanis.data;
    using IronCanis.networking.protobuf;

    namespace iron.util
    {
        public static class IronUtil
        {
            public static Guid ConvertToGuid(this int intVal)
            {
                return new System.Guid(intVal, 16383, 32767, 0, 2, 4, 8, 16, 32, 64, 128);
            }

            public static Guid ConvertToGuid(this long longVal)
            {
                // Keeps bits 0-30, 32-46 and 48-62 and drops bits 31, 47 and 63, so longs that
                // differ only there map to the same Guid. The result for 5L also differs from
                // 5.ConvertToGuid(), because the short fields are filled differently.
                int intVal = (int)(longVal & int.MaxValue);
                short short1 = (short)(longVal >> 32 & (1 << 15) - 1);
                short short2 = (short)(longVal >> 48 & (1 << 15) - 1);
                return new System.Guid(intVal, short1, short2, 0, 2, 4, 8, 16, 32, 64, 128);
            }
        }
    }
