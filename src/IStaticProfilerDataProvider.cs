/*
 * Looks up static field, method and static class details by native identifier.
 */
namespace GaltaVan.NetMemProfiler
{
    public interface IStaticProfilerDataProvider
    {
        StaticField GetStaticField( System.IntPtr fieldId );
        MethodInfo GetMethodInfo( System.IntPtr methodId );
        StaticClassInfo GetStaticClassInfo( System.IntPtr classId );
    }
}
