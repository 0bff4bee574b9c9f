/*
 * Exposes a read-only Object string and token string, both supplied by implementers.
 */
using System;

namespace RALRITIA.Connection
{
    public interface INOSToken
    {
        string Object { get; }

        string token { get; }
    }
}
