/*
 * Shows one message at a time in a bar that slides down from the top of the screen, taking
 * messages from a queue. The caller must drive Update with a frame time. An empty bar takes the
 * next queued message, rebuilds its children for that message's type, and works out the slide
 * positions. The message then goes through Delay, Appearing, Showing and Disappearing. Once it has
 * slid out, it goes back to the pool and the bar removes itself from its container. It is added
 * back to MmmFingers2Main.stageTransition when the next message appears. Progress messages use
 * their text as a format string and count its {0} value from the start to the end percentage.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MessageBar : FContainer
{
    enum MessageTypes
    {
        Message,
        Progress
    }

    enum MessageStates
    {
        Delay,
        Appearing,
        Showing,
        Disappearing
    }


    /// <summary>
    /// Pooled entry. Each AddXToQueue call sets its fields before queuing it, because pooled
    /// objects keep old values.
    /// </summary>
    class Message
    {
        public MessageTypes messageType;
        public string header;
        public string text;
        public float startPercentage;
        public float endPercentage;
        public string badgeElement;
        public float badgeScale;
        public string challengeId;
        public float time;
        public float delay;
        public MessageStates state;
    }

    static private MessageBar _instance;

    private FSliceSprite _background;
    private FSpacer _spacerMain;
    private FSprite _badge;
    private FSpacer _spacerText;
    private NMLabel _labelHeader;
    private NMLabel _labelText;

    private ObjectPool<Message> _messagePool = new ObjectPool<Message>(() => { return new Message(); });
    private List<Message> _messageQueue = new List<Message>();
    /// <summary>
    /// The message now in Delay to Disappearing; null while the bar waits for the queue.
    /// </summary>
    private Message _message;

    /// <summary>
    /// Off-screen and on-screen y of _spacerMain, worked out per message from the background
    /// height.
    /// </summary>
    private float _startY;
    private float _endY;
    /// <summary>
    /// Shared timer: delay seconds in Delay, 0 to 1 during the slides, and seconds shown in
    /// Showing.
    /// </summary>
    private float _progress;
    public Color headerColor = Color.yellow;
    public Color textColor = Color.white;

    private MessageBar()
    {
        _spacerMain = new FSpacer(FSpacerType.Horizontal, false);
        _spacerMain.autoUpdate = false;
        _spacerMain.spacing = Defines.GUI_SPACING;
        _spacerMain.marginBottom = Defines.GUI_SPACING;
        _spacerMain.marginTop = Defines.GUI_SPACING;
        AddChild(_spacerMain);
        _spacerMain.y = Futile.screen.height;

        // Sized again for each message, so the height given here is only a start value.
        _background = new FSliceSprite("Blank", Futile.screen.width, 100.0f, 0.0f, 30.0f, 0.0f, 30.0f);
        _background.color = Color.black;
        _background.alpha = 0.5f;
        _spacerMain.AddStaticChild(_background);

        _badge = new FSprite("Blank");
        _spacerMain.AddChild(_badge);

        _spacerText = new FSpacer(FSpacerType.Vertical, false);
        _spacerText.spacing = Defines.GUI_SPACING * 2.0f;
        _spacerMain.AddChild(_spacerText);

        _labelHeader = new NMLabel(Defines.font, string.Empty, Defines.textFontSizeSmall);
        _labelHeader.shouldDestroyOnRemoveFromStage = false;
        _labelHeader.color = Defines.headerTextColor;
        _labelHeader.textAlignment = TextAlignment.Left;
        _spacerText.AddChild(_labelHeader);

        _labelText = new NMLabel(Defines.font, string.Empty, Defines.textFontSizeSmall);
        _labelText.shouldDestroyOnRemoveFromStage = false;
        _labelText.lineSpacing = Defines.lineSpacing;
        _labelText.textAlignment = TextAlignment.Left;
        _labelText.color = Defines.messageColor;
        _spacerText.AddChild(_labelText);
    }

    /// <summary>
    /// Clearing the singleton makes the next instance access build a new bar. The queue and the
    /// current message go with this one.
    /// </summary>
    public void Destroy()
    {
        RemoveFromContainer();
        _instance = null;
    }

    /// <summary>
    /// Disappearing counts as closed, so callers may queue the next message while the last one is
    /// still sliding out.
    /// </summary>
    public bool IsMessageOpen()
    {
        return (_message != null && (_message.state == MessageStates.Delay || _message.state == MessageStates.Appearing || _message.state == MessageStates.Showing));
    }

    public int GetQueueLength()
    {
        return _messageQueue.Count;
    }

    public void AddMessageToQueue(string header, string text, string badgeElement, float badgeScale = 1.0f, float time = 3.0f)
    {
        Message newMessage = _messagePool.GetObject();
        newMessage.messageType = MessageTypes.Message;
        newMessage.header = header;
        newMessage.text = text;
        newMessage.badgeElement = badgeElement;
        newMessage.badgeScale = badgeScale;
        newMessage.challengeId = null;
        newMessage.time = time;
        newMessage.delay = 0.0f;
        newMessage.state = MessageStates.Delay;
        _messageQueue.Add(newMessage);
    }

    /// <summary>
    /// Text must hold a {0} placeholder. It gets the percentage with one decimal, and starts at
    /// startPercentage.
    /// </summary>
    public void AddProgressToQueue(string text, float startPercentage, float endPercentage, float delay, float time = 3.0f)
    {
        Message newMessage = _messagePool.GetObject();
        newMessage.messageType = MessageTypes.Progress;
        newMessage.header = string.Empty;
        newMessage.text = text;
        newMessage.startPercentage = startPercentage;
        newMessage.endPercentage = endPercentage;
        newMessage.badgeElement = null;
        newMessage.badgeScale = 0.0f;
        newMessage.challengeId = null;
        newMessage.time = time;
        newMessage.delay = delay;
        newMessage.state = MessageStates.Delay;
        _messageQueue.Add(newMessage);
    }

    /// <summary>
    /// Only sets the remaining time to zero. A message in Delay or Appearing still runs those
    /// states. It then leaves on its first Showing frame.
    /// </summary>
    public void RemoveMessage()
    {
        if (_message != null)
            _message.time = 0.0f;
    }

    public void Update(float time)
    {
        if (_message != null)
        {
            switch (_message.state)
            {
                case MessageStates.Delay:
                    _progress += time;
                    if (_progress >= _message.delay)
                    {
                        _message.state = MessageStates.Appearing;
                        _progress = 0.0f;
                    }
                    break;
                case MessageStates.Appearing:
                    // Runs every Appearing frame, so the bar is put back on stage if it was taken
                    // off while waiting.
                    if (stage == null)
                        MmmFingers2Main.stageTransition.AddChild(this); //Having this here also catched case when in delay and periscope is opened that we also put this back in the stage.

                    // Speed 5 means each slide takes 0.2 s.
                    _progress += time * 5.0f;

                    _spacerMain.y = Mathf.Lerp(_startY, _endY, NMMath.EaseOutSine(_progress));
                    if (_progress >= 1.0f)
                    {
                        _message.state = MessageStates.Showing;
                        _progress = 0.0f;
                    }
                    break;
                case MessageStates.Showing:
                    _message.time -= time;
                    _spacerMain.y = _endY;

                    // Progress messages hold the start value for 0.5 s, count over the next 0.5 s,
                    // then show the exact end value once. With start 20 and end 40, at 0.75 s the
                    // fraction is 0.5 and the text shows 30.0.
                    if (_message.messageType == MessageTypes.Progress)
                    {
                        float lastProgress = _progress;
                        _progress += time;

                        if (_progress > 0.5f && _progress < 1.0f)
                        {
                            float percentage = (_progress - 0.5f) * 2.0f;
                            float currentPercentage = NMMath.Lerp(_message.startPercentage, _message.endPercentage, percentage);
                            _labelText.text = string.Format(_message.text, currentPercentage.ToString("N1"));
                        }

                        if (lastProgress < 1.0f && _progress >= 1.0f)
                        {
                            _labelText.text = string.Format(_message.text, _message.endPercentage.ToString("N1"));
                        }
                    }

                    // Default time is 3 s, but RemoveMessage can force it to zero.
                    if (_message.time <= 0.0f)
                    {
                        _message.state = MessageStates.Disappearing;
                        _progress = 0.0f;
                    }
                    break;
                case MessageStates.Disappearing:
                    _progress += time * 5.0f;
                    _spacerMain.y = Mathf.Lerp(_endY, _startY, NMMath.EaseInSine(_progress));
                    if (_progress >= 1.0f)
                    {
                        // Parked above the screen before being removed, so nothing flashes if it
                        // is shown again before the next layout.
                        _spacerMain.y = Futile.screen.height;
                        _messagePool.PutObject(_message);
                        _message = null;
                        RemoveFromContainer();
                    }
                    break;
                default:
                    break;
            }
        }
        else if(_messageQueue.Count > 0)
        {
            // Every child is taken off and only the parts this message type uses are added back.
            // So a progress message never shows an old badge or header.
            _spacerMain.RemoveAllChildren();
            _spacerText.RemoveAllChildren();
            _background.RemoveFromContainer();
            _badge.RemoveFromContainer();
            _labelText.RemoveFromContainer();
            _labelHeader.RemoveFromContainer();

            _message = _messageQueue[0];
            // The delay counts from 0, not from what the last message's slide out left.
            _progress = 0.0f;
            _messageQueue.Remove(_message);

            switch (_message.messageType)
            {
                case MessageTypes.Message:
                    //Setup Badge	
                    _badge.SetElementByName(_message.badgeElement);
                    _badge.scale = _message.badgeScale;

                    //Calcule max text width
                    var maxTextWidth = Futile.screen.width - _badge.width - (Defines.GUI_SPACING * 3.0f) - 5; //5 here to secure a margin for text width ( sometimes last letters a bit cut off otherwise).

                    _spacerMain.AddChild(_badge);

                    _labelHeader.text = _message.header;
                    _spacerText.AddChild(_labelHeader);

                    _labelText.text = _message.text;
                    Effects.WrapToFitWidth(_labelText, maxTextWidth);
                    _spacerText.AddChild(_labelText);
                    
                    _spacerText.UpdatePositions();
                    // Shifts both labels so their left edges line up with the left edge of the
                    // text column.
                    _labelText.x = -_spacerText.width * 0.5f + _labelText.width * 0.5f;
                    _labelHeader.x = -_spacerText.width * 0.5f + _labelHeader.width * 0.5f;
                    _spacerMain.AddChild(_spacerText);

                    _spacerMain.UpdatePositions();

                    // Badge sits one spacing in from the left edge, and the text column two
                    // spacings to its right.
                    _badge.x = -Futile.screen.halfWidth + (_badge.width * 0.5f) + Defines.GUI_SPACING;
                    _spacerText.x = _badge.x + (_badge.width * 0.5f) + (_spacerText.width * 0.5f) + (Defines.GUI_SPACING * 2.0f);

                    _background.width = Futile.screen.width;
                    _background.height = _spacerMain.height + (Defines.GUI_SPACING * 1.0f);

                    _badge.y = (_spacerMain.height * 0.5f) - (_badge.height * 0.5f) - Defines.GUI_SPACING;

                    // At _startY the bar's bottom edge lies on the screen's top edge. At _endY its
                    // top edge does. So the slide moves it by exactly its own height.
                    _startY = Futile.screen.halfHeight + (_background.height * 0.5f);
                    _endY = Futile.screen.halfHeight - (_background.height * 0.5f);
                    break;
                case MessageTypes.Progress:
                    _labelText.text = string.Format(_message.text, _message.startPercentage.ToString("N1"));
                    _spacerText.AddChild(_labelText);

                    _spacerText.UpdatePositions();
                    _spacerMain.AddChild(_spacerText);
                    _spacerMain.UpdatePositions();

                    _background.width = Futile.screen.width;
                    _background.height = _spacerMain.height + (Defines.GUI_SPACING * 1.0f);

                    // No badge here, so the single label stays centered.
                    _labelText.x = 0.0f;

                    _startY = Futile.screen.halfHeight + (_background.height * 0.5f);
                    _endY = Futile.screen.halfHeight - (_background.height * 0.5f);
                    break;
                default:
                    break;
            }
            // The background is added last and then sent to the back, so it is drawn behind the
            // badge and text.
            _spacerMain.AddStaticChild(_background);
            _background.MoveToBack();
            _spacerMain.y = _startY;
        }
    }

    static public MessageBar instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MessageBar();
            }
            return _instance;
        }
    }
}
