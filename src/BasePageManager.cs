using System.Collections.Generic;

// Base of the page managers; sharedData carries values from one page to the next.
public class BasePageManager : BaseView
{
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();
}
