// Stand-in for MSHTML's DOM interfaces (mshtml type library), renamed into Legal.MS.TLB.HTML; only the
// members called in this tree. The classes of this folder implement them over an HtmlAgilityPack DOM.
namespace Legal.MS.TLB.HTML
{
    public interface IHTMLDocument2
    {
        string title { get; }
        string readyState { get; }
        IHTMLElementCollection all { get; }
        IHTMLElementCollection forms { get; }
        IHTMLElementCollection scripts { get; }
        IHTMLFramesCollection2 frames { get; }
        IHTMLWindow2 parentWindow { get; }
    }

    public interface IHTMLElementCollection
    {
        int length { get; }
        object item(object name, object index);
    }

    public interface IHTMLFramesCollection2
    {
        int length { get; }
        object item(ref object pvarIndex);
    }

    public interface IHTMLWindow2
    {
        IHTMLDocument2 document { get; }
        string name { get; }
    }

    public interface IHTMLElement
    {
        string innerHTML { get; }
        string outerHTML { get; }
        string innerText { get; }
        string outerText { get; }
        string tagName { get; }
        string title { get; }
        void click();
    }

    public interface IHTMLElement2
    {
        IHTMLElementCollection getElementsByTagName(string v);
    }

    public interface IHTMLElement3
    {
        bool FireEvent(string bstrEventName, ref object pvarEventObject);
    }

    public interface IHTMLFormElement
    {
        string action { get; }
        void submit();
    }

    public interface IHTMLInputElement
    {
        string name { get; }
        string value { get; set; }
        bool @checked { get; set; }
        string type { get; }
    }

    public interface IHTMLSelectElement
    {
        int length { get; }
        object item(object name, object index);
    }

    public interface IHTMLOptionElement
    {
        string text { get; }
        bool selected { get; set; }
    }

    public interface IHTMLAnchorElement
    {
        string href { get; }
    }

    public interface IHTMLScriptElement
    {
        string text { get; set; }
    }
}
