/*
 * Stub-side contract: service functions map one Bundle to another, and a stub listens for a type
 * and lists its services.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.RPCPort;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    public delegate Bundle FunctionDelegate(Bundle bundle);

    internal interface IStub
    {
        void Listen(Type type);
        IEnumerable<ServiceBase> GetServices();
    }
}
