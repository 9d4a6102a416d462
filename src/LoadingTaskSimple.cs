/// <summary>
/// Loading task built from delegates: prepare runs the optional start function, and start runs the
/// main function, reporting 100 percent before the callback once it signals done, or at once if
/// there is none; create adapts a delegate that takes only a completion callback.
/// </summary>
public class LoadingTaskSimple : LoadingTask {

	TaskDelegate _main_fn;
	CallbackVoid _start_fn;

	public LoadingTaskSimple(TaskDelegate main_fn, CallbackVoid start_fn = null) {
		_main_fn = main_fn;
		_start_fn = start_fn;
	}

	public void prepare () {
		if (_start_fn != null) {
			_start_fn();
		}
	}
	
	public void start (CallbackPercents percents, CallbackVoid callback) {
		if (_main_fn != null) {
			_main_fn(percents, () => {
				percents(100);
				callback();
			});
		} else {
			percents(100);
			callback();
		}
	}

	public static LoadingTaskSimple create(TaskSimpleDelegate simple) {
		return new LoadingTaskSimple((percents, callback) => {
			simple(() => {
				percents(100);
				callback();
			});
		}, null);
	}

}
