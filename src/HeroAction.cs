/*
 * A step of a hero's behaviour, run by Hero3D.runHeroAction: start begins it, update runs each
 * frame while it is running, and finish reports the result once. After cancel, finish reports
 * nothing.
 */
public abstract class HeroAction {
	protected Hero3D hero;
	private CallbackSuccess _callback;
	private bool _running;

	public void start(Hero3D hero, CallbackSuccess callback) {
		this.hero = hero;
		_callback = callback;
		_running = true;
		onStart();
	}

	public void cancel() {
		if (_running) {
			_running = false;
			_callback = null;
			onCancel();
		}
	}

	protected bool isRunning {
		get { return _running; }
	}

	protected void finish(bool success) {
		if (_running) {
			_running = false;
			CallbackSuccess callback = _callback;
			_callback = null;
			if (callback != null) {
				callback(success);
			}
		}
	}

	protected abstract void onStart();

	protected virtual void onCancel() {
	}

	public virtual void update(float delta_time) {
	}
}
