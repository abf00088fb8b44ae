// Stand-in for the host IDE's API (language model: compile events, scanner): not the IDE's code.
using System;

namespace _3S.CoDeSys.Core.LanguageModel
{
    public delegate void CompileEventHandler(object sender, CompileEventArgs e);

    public class CompileEventArgs : EventArgs
    {
        public CompileEventArgs(Guid applicationGuid)
        {
            ApplicationGuid = applicationGuid;
        }

        /// <summary>The application being compiled.</summary>
        public Guid ApplicationGuid { get; }
    }

    /// <summary>The host's language model manager (a system instance).</summary>
    public interface ILanguageModelManager
    {
        event CompileEventHandler BeforeCompile;
        event CompileEventHandler AfterCompile;
        /// <summary>A scanner over the text in the host's language; the flags are scanner options (the plug-in sets all four).</summary>
        IScanner CreateScanner(string stText, bool bOption1, bool bOption2, bool bOption3, bool bOption4);
    }

    public enum TokenType
    {
        /// <summary>An identifier.</summary>
        ID
    }

    public interface IToken
    {
    }

    public interface IScanner
    {
        /// <summary>
        /// If the text at the current position is a token of this type, returns its length (and the
        /// token; with bConsume the scanner moves past it); otherwise 0 or less.
        /// </summary>
        int Match(TokenType tokenType, bool bConsume, out IToken token);
    }
}
