/*
 * Defines an exception that carries a numeric error code next to its message, plus a class of
 * named code constants.
 */
using System;

namespace iron.asmodee {
    public class SOLNEREXException : Exception {
        public uint ErrorCode { get; }

        public SOLNEREXException(string message, uint errorCode) : base(message) {
            ErrorCode = errorCode;
        }
    }

    public class SOLNEREXExceptionCodes {
        // Steam exceptions
        public const uint STEAM_INIT_FAILED = 400;
    }
}
