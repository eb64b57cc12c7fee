// The RPC weaver, part of the FishNet stand-in: run on Assembly-CSharp after it is compiled, it makes
// every call of a [ServerRpc], [ObserversRpc] or [TargetRpc] method a queued call, as FishNet delivers
// them: the original method is renamed, body untouched, to a private <Name>___Rpc; a method with the
// original name and signature queues (this, that method, the arguments); every call in the module is
// pointed at the new method. A woven assembly is left as it is.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

static class Program
{
    const string Suffix = "___Rpc";
    static readonly string[] RpcAttributes =
    {
        "FishNet.Object.ServerRpcAttribute", "FishNet.Object.ObserversRpcAttribute", "FishNet.Object.TargetRpcAttribute"
    };

    static int Main(string[] args)
    {
        string path = args[0], pdb = Path.ChangeExtension(path, ".pdb");
        bool symbols = File.Exists(pdb);
        var readerParameters = new ReaderParameters { ReadSymbols = symbols };
        if (symbols) readerParameters.SymbolStream = new MemoryStream(File.ReadAllBytes(pdb));
        using ModuleDefinition module = ModuleDefinition.ReadModule(new MemoryStream(File.ReadAllBytes(path)), readerParameters);

        var rpcs = module.GetTypes().SelectMany(t => t.Methods)
            .Where(m => m.CustomAttributes.Any(a => RpcAttributes.Contains(a.AttributeType.FullName)))
            .ToList();
        if (rpcs.Count == 0 || rpcs.Any(m => m.Name.EndsWith(Suffix))) return 0;

        IMetadataScope stubs = rpcs[0].CustomAttributes.First(a => RpcAttributes.Contains(a.AttributeType.FullName)).AttributeType.Scope;
        var enqueue = new MethodReference("Enqueue", module.TypeSystem.Void, new TypeReference("FishNet.Object", "RpcQueue", module, stubs));
        enqueue.Parameters.Add(new ParameterDefinition(module.TypeSystem.Object));
        enqueue.Parameters.Add(new ParameterDefinition(new TypeReference("System", "RuntimeMethodHandle", module, module.TypeSystem.CoreLibrary, true)));
        enqueue.Parameters.Add(new ParameterDefinition(new ArrayType(module.TypeSystem.Object)));

        var replaced = rpcs.ToDictionary(m => m, m => Weave(m, enqueue));
        foreach (MethodDefinition method in module.GetTypes().SelectMany(t => t.Methods).Where(m => m.HasBody))
            foreach (Instruction ins in method.Body.Instructions)
                if (ins.Operand is MethodDefinition target && replaced.TryGetValue(target, out MethodDefinition queued)
                    && (ins.OpCode == OpCodes.Call || ins.OpCode == OpCodes.Callvirt || ins.OpCode == OpCodes.Ldftn || ins.OpCode == OpCodes.Ldvirtftn))
                    ins.Operand = queued;

        module.Write(path, new WriterParameters { WriteSymbols = symbols });
        Console.WriteLine("Weaver: " + rpcs.Count + " RPC methods in " + Path.GetFileName(path) + " now queue their calls.");
        return 0;
    }

    /// <summary>Renames the RPC method and adds the method that queues its calls under the old name.</summary>
    static MethodDefinition Weave(MethodDefinition rpc, MethodReference enqueue)
    {
        var queued = new MethodDefinition(rpc.Name, rpc.Attributes, rpc.ReturnType);
        foreach (ParameterDefinition p in rpc.Parameters) queued.Parameters.Add(new ParameterDefinition(p.Name, p.Attributes, p.ParameterType));
        rpc.Name += Suffix;
        rpc.Attributes = (rpc.Attributes & ~MethodAttributes.MemberAccessMask & ~MethodAttributes.Virtual & ~MethodAttributes.NewSlot) | MethodAttributes.Private;
        rpc.DeclaringType.Methods.Add(queued);

        ILProcessor il = queued.Body.GetILProcessor();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldtoken, rpc);
        il.Emit(OpCodes.Ldc_I4, rpc.Parameters.Count);
        il.Emit(OpCodes.Newarr, rpc.Module.TypeSystem.Object);
        for (int i = 0; i < rpc.Parameters.Count; i++)
        {
            il.Emit(OpCodes.Dup);
            il.Emit(OpCodes.Ldc_I4, i);
            il.Emit(OpCodes.Ldarg, queued.Parameters[i]);
            if (rpc.Parameters[i].ParameterType.IsValueType) il.Emit(OpCodes.Box, rpc.Parameters[i].ParameterType);
            il.Emit(OpCodes.Stelem_Ref);
        }
        il.Emit(OpCodes.Call, enqueue);
        il.Emit(OpCodes.Ret);
        return queued;
    }
}
