using System;

/// <summary>
/// The library derives its runtime paths from the entry assembly, which the test host leaves unset.
/// Run makes this test program the entry assembly of a new AppDomain, runs the callback there and
/// returns what the callback stored under "result" with AppDomain.CurrentDomain.SetData.
/// </summary>
public static class EntryDomain
{
    public static void Main()
    {
    }

    public static object Run(CrossAppDomainDelegate callback)
    {
        var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
        AppDomain domain = AppDomain.CreateDomain("entry", null, setup);
        try
        {
            domain.ExecuteAssembly(typeof(EntryDomain).Assembly.Location);
            domain.DoCallBack(callback);
            return domain.GetData("result");
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }
}
