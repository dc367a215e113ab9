/*
 * Resolves a dependency from the ambient IocServiceProvider container on first read, then caches
 * it.
 */
namespace IxreVio.MobileCore.IocService
{
	public class LazyDependency<TInterface>
		where TInterface : class
	{
    private TInterface mValue;


    /// <summary>
    /// Lazy load of dependency
    /// </summary>
    public TInterface Value
		{
			get
			{
				// Null results are not cached, so resolution repeats; SetCurrent must run before
				// the first read.
				var value = this.mValue = this.mValue ?? IocServiceProvider.Current.GetInstance<TInterface>();
				return value;
			}
		}

	}
}
