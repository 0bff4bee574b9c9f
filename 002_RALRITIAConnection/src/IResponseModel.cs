/*
 * Read-only view of a service reply: status code, messages, timestamp and untyped result.
 */
using System;

namespace RALRITIA.Connection
{
    public interface IResponseModel
    {
        BIMResponseCode code { get; }
        string error { get; }
        string msg { get; }
        string debugMsg { get; }

        DateTime ts { get; }

        object result { get; }
    }
}
