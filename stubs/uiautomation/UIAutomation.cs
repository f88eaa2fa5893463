// Stand-in for Windows UI Automation (UIAutomationClient / UIAutomationTypes), which Mono lacks.
// Only the members AppManager calls. The desktop seen here holds no Windows Settings window,
// so every find returns null and no element has a window handle.
using System;

namespace System.Windows.Automation
{
    /// <summary>
    /// Conditions ignore their arguments, TryGetCurrentPattern always reports no pattern, GetParent
    /// gives null and Invoke does nothing, whereas real UI Automation filters by the conditions and
    /// invokes the control.
    /// </summary>
    public enum TreeScope { Element = 1, Children = 2, Descendants = 4 }

    public class AutomationProperty { }

    public class AutomationPattern { }

    public class ControlType
    {
        public static readonly ControlType Button = new ControlType();
        public static readonly ControlType Window = new ControlType();
    }

    public class Condition { }

    public class PropertyCondition : Condition
    {
        public PropertyCondition(AutomationProperty property, object value) { }
    }

    public class AndCondition : Condition
    {
        public AndCondition(params Condition[] conditions) { }
    }

    public class OrCondition : Condition
    {
        public OrCondition(params Condition[] conditions) { }
    }

    public sealed class AutomationElement
    {
        public static readonly AutomationProperty ControlTypeProperty = new AutomationProperty();
        public static readonly AutomationProperty NameProperty = new AutomationProperty();
        public static AutomationElement RootElement { get; } = new AutomationElement();

        public struct AutomationElementInformation
        {
            public int NativeWindowHandle => 0;
        }

        public AutomationElementInformation Current => new AutomationElementInformation();

        public static AutomationElement FromHandle(IntPtr hwnd) => null;

        public AutomationElement FindFirst(TreeScope scope, Condition condition) => null;

        public bool TryGetCurrentPattern(AutomationPattern pattern, out object patternObject)
        {
            patternObject = null;
            return false;
        }
    }

    public class InvokePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern();
        public void Invoke() { }
    }

    public class TreeWalker
    {
        public static readonly TreeWalker RawViewWalker = new TreeWalker();
        public AutomationElement GetParent(AutomationElement element) => null;
    }
}
