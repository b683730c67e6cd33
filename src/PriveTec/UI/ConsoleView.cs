/*
 * In-game console that mirrors Unity's log into a Text panel and runs typed commands from a static
 * table that maps names to callbacks. Awake makes the first instance the singleton, registers
 * echo, help and clear, and subscribes to Application.logMessageReceived. Every log line then
 * passes through LogToConsole, which colours it by severity, and UpdateView, which keeps the last
 * History lines. Input runs on Return as a command word followed by arguments, while Tab and the
 * live preview complete the word from the longest common prefix of the matching names. Echo
 * dereferences Instance, so it needs Awake to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace PriveTec.UI
{
    [AddComponentMenu("PriveTec/UI/Console View")]
    public class ConsoleView : MonoBehaviour 
    {
        #region Private Vars

        /// <summary>
        /// Most lines kept in the panel; enqueuing the 41st drops the oldest.
        /// </summary>
        public const int History = 40;

        /// <summary>
        /// Set by the first Awake only; the static Echo dereferences it.
        /// </summary>
        static ConsoleView Instance = null;

        [SerializeField] Text output;
        [SerializeField] Text autofillPreview;
        [SerializeField] InputField input;
        [SerializeField] GameObject showButton;
        [SerializeField] GameObject consoleView;
        private Queue<string> log = new Queue<string>();

        /// <summary>
        /// Static and shared by all instances. Exact lookups in ExecuteCommand use the dictionary's
        /// case-sensitive keys, while prefix matching ignores case.
        /// </summary>
        static Dictionary<string, System.Action<string[]>> Commands = 
            new Dictionary<string, System.Action<string[]>>();
        #endregion

        #region Unity Virtual

        private void Awake()
        {
            // Only the first instance sets itself up; later instances skip all of this,
            // registering no commands and no log handler.
            if( null == Instance )
            {
                Instance = this;
                DontDestroyOnLoad( gameObject );
                gameObject.name = "(Singleton) Console View";
                // Register standard commands.
                RegisterCommand( 
                    "echo", 
                    (arguments) => 
                    { 
                        // With no arguments nothing is printed; the arguments are rejoined with
                        // single spaces.
                        if (arguments.Length > 0)
                        {
                            Echo(string.Join(" ", arguments), LogType.Log);
                        }
                    } );

                RegisterCommand(
                    "help",
                    (arguments) =>
                    {
                        // Without an argument this lists every command name; with one, it lists
                        // only the names that start with that argument, ignoring case.
                        if( arguments.Length == 0 )
                        {
                            foreach( var cmd in Commands )
                            {
                                Echo(cmd.Key, LogType.Log);
                            }
                        }
                        else 
                        {
                            var searchResults = GetPotentialCommandMatches( arguments[0] );
                            foreach( var result in searchResults )
                            {
                                Echo(result, LogType.Log);
                            }
                        }
                    }
                );

                RegisterCommand(
                    "clear", 
                    (arguments) => {
                        log.Clear(); 
                        // Passing an empty string still enqueues an entry, so after a clear the
                        // log holds one blank line.
                        UpdateView( string.Empty );
                    }
                );

                // Bind to Unity's Debug Log.
                Application.logMessageReceived += Application_LogMessageReceived;

                Debug.Log("ConsoleView Initialized");
            }
        }


        #endregion
        #region MonoBehaviour 

        void Application_LogMessageReceived(string message, string stackTrace, LogType type)
        {
            LogToConsole(message, stackTrace, type);
        }

        /// <summary>
        /// Warnings and errors are wrapped in rich-text colour tags, and asserts share the error
        /// tag. An exception adds two entries, the message and the stack trace, so it counts twice
        /// toward History.
        /// </summary>
        void LogToConsole(string message, string stackTrace, LogType type)
        {
            switch (type) 
            {
                // Info
                case LogType.Log:
                    UpdateView(message); 
                    break;

                // Warning
                case LogType.Warning:
                    UpdateView(string.Format("<color=#FFC>{0}</color>", message));
                    break;

                // Error
                case LogType.Assert:
                case LogType.Error:
                    UpdateView(string.Format("<color=#FBB>{0}</color>", message));
                    break;

                // Exception
                case LogType.Exception:
                    UpdateView(string.Format("<color=#FBB>{0}</color>", message));
                    UpdateView(string.Format("<color=#FBB>{0}</color>", stackTrace));
                    break;
                default:
                    break;
            }
        }

        void UpdateView(string message)
        {
            log.Enqueue( message );

            // Enqueuing first and then dequeuing one entry keeps Count at History at most; with 40
            // lines held, a new line pushes out the first.
            if( log.Count > History )
            {
                log.Dequeue();
            }

            // The whole text is rebuilt on every call, with the newest line at the bottom.
            output.text = string.Join( "\n", log.ToArray() );
        }

        void Update()
        {
            // Prevent (some) events when the console prompt is closed.
            if( false == consoleView.activeSelf )
            {   return; }

            // Tab is handled here in Update, and Return is handled in OnGUI.
            if (input.isFocused && Input.GetKeyDown(KeyCode.Tab))
            {
                TryAutocompleteInput();
            }
        }

        void OnGUI() 
        {
            // Prevent (some) events when the console prompt is closed.
            if( false == consoleView.activeSelf )
            {   return;    }

            UpdateAutocompleteText();

            // Execute.
            if (input.isFocused && Input.GetKeyDown(KeyCode.Return))
            {
                ExecuteCommand();
            }
        }

        void UpdateAutocompleteText()
        {
            autofillPreview.text = string.Empty;
            // A preview is shown only for a single word; a trailing space splits into two parts
            // and clears it.
            if( false == string.IsNullOrEmpty( input.text ) && 
                input.text.Split(' ').Count() == 1 )
            {
                var matches = GetPotentialCommandMatches( input.text );
                var found = GetClosestPartialCommandMatch( matches );
                if( false == string.IsNullOrEmpty( found ) ) 
                {
                    // Every match starts with the input and is at least as long, so their common
                    // prefix is too, and Substring cannot run past the end. For example, "he"
                    // matches only "help", so subString is "lp".
                    var subString = found.Substring(input.text.Length);
                    var preview = new StringBuilder();
                    // The typed prefix sits inside a colour tag followed by the rest of the match,
                    // so the suggested tail lines up after the text in the input field.
                    preview.Append("<color=#0000>" )
                            .Append( input.text ) 
                            .Append( "</color>" )
                            .Append( subString );
                    autofillPreview.text = preview.ToString();
                }
            }
        }
        #endregion

        #region Public Methods

        public void ExecuteCommand()
        {
            // Empty input is ignored, but whitespace-only input still runs (see below).
            if( string.IsNullOrEmpty( input.text ) )
            {   return; }

            // The echoed prompt goes straight to UpdateView rather than through Unity's log.
            UpdateView( string.Format("<color=#BBB>> {0}</color>", input.text ) );

            // Consecutive spaces produce empty arguments, so "echo  a" gives ["", "a"] and prints
            // " a". Input of only spaces trims to "", which reports "'' is not a recognised
            // command."
            var words = input.text.Trim(' ').Split(' ');
            // The field is cleared before dispatch, so callbacks run with empty input.
            input.text = string.Empty;
            switch( words.Length )
            {
                case 0:
                    break;
                case 1:
                    {
                        // The params array is then empty rather than null, so callbacks can always
                        // read Length.
                        ExecuteCommand(words[0]);
                    } break;
                default:
                    {
                        ExecuteCommand(words[0], words.Skip(1).ToArray());
                    } break;
            }
        }

        public void ShowConsoleView()
        {
            showButton.SetActive( false );
            consoleView.SetActive( true );
        }

        public void HideConsoleView()
        {
            showButton.SetActive( true );
            consoleView.SetActive( false );
        }

        /// <summary>
        /// If the common prefix is no longer than the typed text, the candidates are listed;
        /// otherwise the input is replaced by the prefix. For example, "c" becomes "clear", and Tab
        /// on "clear" echoes "clear". The prefix keeps the command's own casing, so "CL" becomes
        /// "clear".
        /// </summary>
        public void TryAutocompleteInput()
        {
            var results = GetPotentialCommandMatches(input.text);
            var found = GetClosestPartialCommandMatch(results);
            if( false == string.IsNullOrEmpty( found ) ) 
            {
                if( found.Length == input.text.Length )
                {
                    foreach(var result in results)
                    {
                        Echo(result, LogType.Log);
                    }
                }
                else 
                {
                    input.text = found; 
                    // Moves the caret to the end without selecting any text.
                    input.MoveTextEnd(false);

                }
            }
        }

        public static void RegisterCommand(string command, System.Action<string[]> callback)
        {
            // Registering an existing name replaces its callback instead of throwing.
            Commands[command] = callback;
        }

        public static void ExecuteCommand(string commmand, params string[] args) 
        {
            System.Action<string[]> action = null;
            // Lookup is exact and case-sensitive; on a miss, names that begin with the typed word
            // are suggested, so "hel" suggests help but "helpme" suggests nothing.
            if( Commands.TryGetValue( commmand, out action ) )
            {
                action( args );
            }
            else 
            {
                var results = GetPotentialCommandMatches(commmand);
                if( results.Count == 0 )
                {
                    Echo(string.Format("'{0}' is not a recognised command.", commmand), LogType.Error);
                }
                else
                {
                    var closestResults = string.Join(", ", results.ToArray());
                    Echo(string.Format("'{0}' is not a recognised command, did you mean {1}.", commmand, closestResults), LogType.Error);
                }
            }

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Null or empty input returns an empty list. Results follow the dictionary's enumeration
        /// order.
        /// </summary>
        static List<string> GetPotentialCommandMatches( string partialString )
        {
            List<string>  results = new List<string>();
            if( false == string.IsNullOrEmpty( partialString ) )
            {                
                foreach( var command in Commands.Keys )
                {
                    if( partialString.Length <= command.Length && command.ToLower().StartsWith( partialString.ToLower() ) )
                    {
                        results.Add( command );
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Returns the longest prefix shared by all matches, compared without case and cased like
        /// the first match; ["help", "hello"] gives "hel", and an empty list gives an empty string.
        /// </summary>
        static string GetClosestPartialCommandMatch( List<string> potentialMatches )
        {
            if( potentialMatches.Count == 0 ) { return string.Empty; }

            var found = new StringBuilder(potentialMatches[0]);
            for( var i = 1; i < potentialMatches.Count; i++ )
            {
                var k = 0;
                while( k < potentialMatches[i].Length && k < found.Length )
                {
                    if( char.ToLower(potentialMatches[i][k]) == char.ToLower(found[k]) )
                    {   k++;        }
                    else 
                    {   break;  }
                }
                // Truncates found to the k characters that matched in this pass.
                found.Remove(k, found.Length-k);
            }

            return found.ToString();
        }

        public static void Echo( string message, LogType logType = LogType.Log )
        {
            // The handler is detached around the Unity log call so this message is not also
            // received through the event; it is then added directly in bold, with the current
            // stack trace.
            Application.logMessageReceived -= Instance.Application_LogMessageReceived;
            Debug.unityLogger.Log( logType, "Console", message );
            Application.logMessageReceived += Instance.Application_LogMessageReceived;
            
            var formatted = new StringBuilder();
            formatted.Append("<b>").Append(message).Append("</b>");

            // The bold text sits inside any colour tag LogToConsole adds, and the stack trace is
            // shown only for LogType.Exception.
            Instance.LogToConsole(formatted.ToString(), UnityEngine.StackTraceUtility.ExtractStackTrace(), logType );
        }
        #endregion
    }
}
