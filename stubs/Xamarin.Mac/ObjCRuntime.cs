// Stand-in for the macOS host (Xamarin.Mac's ObjCRuntime): a selector names the [Export]ed method a target answers to.
namespace ObjCRuntime
{
    public class Selector
    {
        public Selector(string name) { Name = name; }

        public string Name { get; }

        /// <summary>Calls the method of target that is exported under this selector.</summary>
        internal object Send(object target, params object[] args)
        {
            var method = target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .First(m => m.GetCustomAttributes(typeof(Foundation.ExportAttribute), true).Cast<Foundation.ExportAttribute>().Any(e => e.Selector == Name));
            return method.Invoke(target, args);
        }
    }
}
