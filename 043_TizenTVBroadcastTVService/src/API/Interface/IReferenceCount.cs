/*
 * Declares a disposable interface with one method that reports a count through a ref int.
 */
using System;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface for Tizen.TV.Broadcast.TvService.API.ReferenceCount
    /// </summary>
    public interface IReferenceCount  : IDisposable
    {
        int GetReferenceCount(ref int value);
    }
}
