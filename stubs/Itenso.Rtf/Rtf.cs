// Stand-in for the Itenso RTF converter (Itenso.Rtf.*, not served here): the members the EWS writer calls
// (BuildDoc, RtfHtmlConverter.Convert), handing on to RtfPipe.
namespace Itenso.Rtf
{
    public interface IRtfDocument
    {
        string Rtf { get; }
    }
}

namespace Itenso.Rtf.Interpreter
{
    /// <summary>An RTF text that RtfPipe has read.</summary>
    public class RtfDocument : IRtfDocument
    {
        public RtfDocument(string rtf)
        {
            Rtf = rtf;
        }

        public string Rtf { get; private set; }
    }
}

namespace Itenso.Rtf.Support
{
    public static class RtfInterpreterTool
    {
        /// <summary>Reads the RTF; throws when it is not RTF.</summary>
        public static IRtfDocument BuildDoc(string rtf)
        {
            if (rtf == null || !rtf.TrimStart().StartsWith("{\\rtf"))
                throw new System.FormatException("not an RTF document");
            return new Interpreter.RtfDocument(rtf);
        }
    }
}

namespace Itenso.Rtf.Converter.Html
{
    public enum RtfHtmlConvertScope
    {
        All
    }

    public class RtfHtmlConvertSettings
    {
        public RtfHtmlConvertScope ConvertScope { get; set; }
    }

    public class RtfHtmlConverter
    {
        private readonly IRtfDocument m_document;

        public RtfHtmlConverter(IRtfDocument document, RtfHtmlConvertSettings settings)
        {
            m_document = document;
        }

        /// <summary>The document as HTML.</summary>
        public string Convert()
        {
            return RtfPipe.Rtf.ToHtml(m_document.Rtf);
        }
    }
}
