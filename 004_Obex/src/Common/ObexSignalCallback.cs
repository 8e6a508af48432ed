/*
 * Internal parameterless delegate for signals that carry no data or result.
 */
namespace Obex.Common
{
    internal delegate void ObexSignalCallback();
}
