/*
 * Lets the player preview the three decor variants of a map group, then keep one or go back. init
 * turns the three variant server ids into state names and remembers the group's state on entry. It
 * then selects the matching button, which also switches the group to that state. Each decor click
 * calls changeMapDecor, so the map changes as the player previews. Yes reports the server id of
 * the group's current state through Params.callback; No switches back to the state on entry, and
 * in newMode the No button is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseDecorPopUp : PopUp
{
    [HeaderAttribute("ChooseDecorPopUp config")]
    public List<ChooseDecorOneItem> decors;
    public GGButton yesButton;
    public GGButton noButton;
    public delegate void Callback(int applied_server_id);

    public class Params
    {
        public SerGroup group;
        public SerTask task;
        public SerTaskAction variants;
        public Callback callback;
        public bool newMode;
    }

    private string state_before;
    private List<string> states = new List<string>();
    private Params _args;

    private string serverIdToState(int server_id)
    {
        return _args.task.getStateByServerId(server_id);
    }

    private int getButtonId(string state)
    {
        // A state that is not found falls back to button 0; for duplicate states IndexOf returns
        // the first match.
        int ret = states.IndexOf(state);

        if (ret >= 0) {
            return ret;
        }
        else {
            return 0;
        }
    }

    private int stateToServerId(string state)
    {
        // Buttons 0, 1 and 2 map to serverId1, serverId2 and serverId3, and any other index falls
        // back to the first variant. For example, a state equal to states[1] yields serverId2.
        int btn_id = getButtonId(state);

        if (btn_id == 0) {
            return _args.variants.serverId1;
        }
        else if (btn_id == 1) {
            return _args.variants.serverId2;
        }
        else if (btn_id == 2) {
            return _args.variants.serverId3;
        }
        else {
            return _args.variants.serverId1;
        }
    }

    private void init(Params args)
    {
        _args = args;
        state_before = _args.group.currentState;
        states.Add(serverIdToState(args.variants.serverId1));
        states.Add(serverIdToState(args.variants.serverId2));
        states.Add(serverIdToState(args.variants.serverId3));

        yesButton.signalOnClick.AddListener(onYesClick);
        if (_args.newMode) {
            noButton.gameObject.SetActive(false);
        }
        else {
            noButton.signalOnClick.AddListener(onNoClick);
        }

        int selected_btn_i = getButtonId(state_before);
        changeMapDecor(selected_btn_i);

        // decors and states share indices, so decors must have no more entries than the three
        // states.
        for (int i = 0; i < decors.Count; i++) {
            // The loop index is copied so that each listener keeps its own button number.
            int btn_i = i;
            decors[i].signalOnClick.AddListener(delegate {
                changeMapDecor(btn_i);
            });

            string icon_name = _args.group.getStateIconSprite(states[i]);
            decors[i].setDecorSprite(MapConfig.Instance.mapSprites.getValue(icon_name));
        }
    }

    private void onYesClick()
    {
        _args.callback(stateToServerId(_args.group.currentState));
        hideInitiated();
    }

    private void onNoClick()
    {
        setCurrentState(state_before);
        hideInitiated();
    }

    private void setCurrentState(string state)
    {
        if (_args.group.currentState != state) {
            _args.group.transitToState(state, true);
        }
    }

    private void changeMapDecor(int  new_i)
    {
        for (int i = 0; i < decors.Count; i++) {
            if (i == new_i) {
                decors[i].setSelected(true);
            }
            else {
                decors[i].setSelected(false);
            }
        }

        setCurrentState(states[new_i]);
    }

    public static void createPopUp(GameScene parent, Params args, Callback<ChooseDecorPopUp> callback)
    {
        openPopUp<ChooseDecorPopUp>(parent, "ChooseDecorPopUp",
            delegate(ChooseDecorPopUp popup) {
                popup.init(args);
                callback(popup);
            }
        );
    }
}
