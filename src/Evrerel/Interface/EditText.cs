/*
 * Connects a native Android text field, reached through an AndroidJavaObject plugin, to a Unity
 * control. Init finds the optional ClearButton and PlaceHolder children and creates the plugin;
 * layout, text size, color and text are then pushed to the plugin. Text changes come back through
 * TextChangedMessage, which toggles those children and forwards the text to OnTextChanged. Update
 * handles Backspace itself and re-sends the color whenever color or alpha changes.
 */
using UnityEngine;

namespace Evrerel.Interface {
	public class EditText : Colored {

        public delegate void OnTextChangedDelegate(EditText who, string text);

        public OnTextChangedDelegate OnTextChanged = null;

        public Button clearButton;

        public SpriteText placeHolder;

        /// <summary>
        /// Native plugin instance; it is null until Init runs, and each method that uses it returns
        /// early while it is null.
        /// </summary>
        private AndroidJavaObject editText;

        public float textSize = 20.0f;

        public override void Awake() {
            base.Awake();
            Init();
        }

        public void Init() {
            var clearButtonTran = transform.Find("ClearButton");
            if (clearButtonTran != null) {
                clearButton = clearButtonTran.GetComponent<Button>();
            }
            if(clearButton!=null) {
                clearButton.OnButtonClick = (Button btn) => {
                    SetText(string.Empty);
                };
                // Starts hidden; TextChangedMessage shows it once the text is not empty.
                clearButton.SetActive(false);
            }

            var placeHolderTran = transform.Find("PlaceHolder");
            if(placeHolderTran != null) {
                placeHolder = placeHolderTran.GetComponent<SpriteText>();
            }
            if(placeHolder!=null) {
                placeHolder.SetActive(true);
            }

            editText = new AndroidJavaObject("com.evrerel.unityedittext.EditTextPlugin");

            // Passes this GameObject's name to the plugin.
            editText.Call("Init", name);

            // Sends the stored size and color to the newly created plugin, since setter calls made
            // before it existed did not reach it.
            SetTextSize(textSize);
            
            UpdateColor();
        }

        void OnDestroy() {
            if (editText == null) {
                return;
            }
            editText.Call("Destroy");
        }

        //在交互中用当前屏幕大小对应的坐标值
        public void SetRect(int left, int top, int width, int height) {
            if (editText == null) {
                return;
            }
            // Converts the rect into margins from each screen edge: on a 1080x1920 screen, left
            // 100, top 200, width 400 and height 80 give margins 100, 200, 580 and 1640.
            editText.Call("SetMargins", left, top, Screen.width - left - width, Screen.height - top - height);
        }

        public void SetVisibility(bool v) {
            if (editText == null) {
                return;
            }
            editText.Call("SetVisibility", v);
        }

        public void SetTextSize(float textSize) {
            this.textSize = textSize;
            if (editText == null) {
                return;
            }
            editText.Call("SetTextSize", textSize);
        }

        public void UpdateColor() {
            finalColor = color*finalAlpha;
            if (editText == null) {
               return;
            }
            editText.Call("SetColor", finalColor.r, finalColor.g, finalColor.b, finalColor.a);
        }

        public string GetText() {
            if (editText != null) {
                return editText.Call<string>("GetText");
            }
            return null;
        }

        public void SetText(string text) {
            if (editText == null) {
                return;
            }
            editText.Call("SetText", text);
        }

        public override void OnLayout() {
            // position is measured from the screen center with y up, while SetRect expects a
            // top-left origin with y down: on a 1080x1920 screen, position (0,0) and size (400,80)
            // give left 340, top 920, width 400 and height 80.
            Vector2 leftTop  = position - size / 2;
            Vector2 rightDown = position + size / 2;
            SetRect((int)(leftTop.x + Screen.width/2f), (int)(Screen.height/2f - rightDown.y), (int)(rightDown.x - leftTop.x), (int)(rightDown.y - leftTop.y));
        }

        public void Update() {
            if (Input.GetKeyDown(KeyCode.Backspace)) {
                if (editText != null) {
                    var oldText = GetText();
                    if (oldText.Length > 0) {
                        var start = editText.Call<int>("GetSelectionStart");
                        var end = editText.Call<int>("GetSelectionEnd");
                        // The selection ends may arrive in either order, so they are sorted before
                        // the removal.
                        if(end < start) {
                            var temp = end; end = start; start = temp;
                        }

                        // 删除选择的文本
                        if (start != end) {
                            oldText = oldText.Remove(start, end - start);
                            editText.Call("SetText", oldText, start);
                        }
                        else if (start > 0) {
                            // 删除光标前一字符
                            oldText = oldText.Remove(start-1, 1);
                            // With no selection and the caret at 3, "hello" becomes "helo" and 2
                            // is passed along with it.
                            editText.Call("SetText", oldText, start - 1);
                        }
                    }
                }
            }
            // Re-sends the color whenever color or finalAlpha has changed since the last
            // UpdateColor.
            if (finalColor != color*finalAlpha) {
                UpdateColor();
            }
        }

        
        public void OnGUI() {
        }

        /// <summary>
        /// Whether the text is null or empty decides both children: the clear button shows for
        /// non-empty text and the placeholder for empty text.
        /// </summary>
        public void TextChangedMessage(string message) {
            if (clearButton != null) {
                clearButton.SetActive((message != null)&&(message.Length > 0));
            }
            if (placeHolder != null) {
                placeHolder.SetActive((message == null)||(message.Length==0));
            }
        
            if (OnTextChanged != null) {
                // The callback is handed to Dispatcher.Add rather than invoked within this call.
                Dispatcher.Add(()=>{
                    OnTextChanged(this, message);
                });
            }
        }

		/// <summary>
		/// Forwards to TextChangedMessage under a second method name.
		/// </summary>
		public void TextChangedMessageWP8(string message) {
			TextChangedMessage (message);
		}
	}
}
