/*
 * Keeps sprites by file key. Files are registered first with no sprite, then loaded from Unity
 * Resources either all at once with loadSync or step by step in a coroutine that reports progress.
 * unload releases the textures but keeps the keys, so a later load fetches them again. A key whose
 * load fails stays null, and getTexture returns null for it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ResourceHolder
{
    Dictionary<string, Sprite> textures = new Dictionary<string, Sprite>();
    bool isLoaded = false;

    public ResourceHolder()
    {
    }

    public void addFile(string file)
    {
        textures[file] = null;
    }

    public Sprite getTexture(string file)
    {
        if (textures.ContainsKey(file))
        {
            return textures[file];
        }
        return null;
    }

    string getFileName(string file)
    {
        // Cuts at the first dot, so "fruits/apple.png" becomes "fruits/apple"; a name that starts
        // with a dot is kept whole.
        int dot = file.IndexOf('.');
        if (dot > 0)
        {
            return file.Substring(0, dot);
        }
        return file;
    }

    IEnumerator loadTextures(CallbackPercents percents, CallbackVoid callback)
    {
        // unload clears this flag, which stops the loop at the next key; callback still runs
        // afterwards.
        this.isLoaded = true;
        float total = this.textures.Count;
        int loaded = 0;

        // The keys are copied because entries are written during the loop.
        List<string> keys = new List<string>(this.textures.Keys);

        foreach (string key in keys)
        {
            if (!this.isLoaded)
            {
                break;
            }

            Sprite value = this.textures[key];
            if (value == null)
            {
                //Hack: Resources loads '.png' files without extension name.
                string file_name = getFileName(key);
                ResourceRequest request = Resources.LoadAsync(file_name);
                yield return request;
                
                
                var texture = request.asset as Texture2D;

                if (texture == null)
                {
                    Debug.LogError("Can't load texture=" + key);
                }
                else
                {
                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    this.textures[key] = sprite;
                }
            }
            loaded++;
            // Failed and already-loaded entries count toward progress too; with 3 keys, the first
            // step reports 33. With no keys, callback runs straight away and no progress is
            // reported.
            percents((int)(loaded * 100 / total));
        }
        callback();
    }

    /// <summary>
    /// Loads all missing textures synchronously.
    /// </summary>
    public void loadSync()
    {
        List<string> keys = new List<string>(this.textures.Keys);

        foreach (string key in keys)
        {
            Sprite value = this.textures[key];
            if (value == null)
            {
                //Hack: Resources loads '.png' files without extension name.
                string file_name = getFileName(key);
                Texture2D texture = Resources.Load<Texture2D>(file_name);

                if (texture == null)
                {
                    Debug.LogError("Can't load texture=" + key);
                    this.textures[key] = null;
                    continue;
                }
                var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                this.textures[key] = sprite;
            }
        }
    }

    public LoadingTask getLoadTask()
    {
        return new LoadingTaskSimple(delegate (CallbackPercents percents, CallbackVoid callback)
        {
            // Running the task only starts the coroutine; completion is signalled through
            // callback.
            EachSecond.startCoroutine(loadTextures(percents, callback));
        }, null);
    }

    public void unload()
    {
        List<string> keys = new List<string>(this.textures.Keys);

        foreach (string key in keys)
        {
            Sprite value = this.textures[key];
            if (value != null)
            {
                // Unloads the texture under each sprite and leaves the key registered with a null
                // sprite.
                Resources.UnloadAsset(value.texture);
            }
            this.textures[key] = null;
        }
        this.isLoaded = false;
    }
}
