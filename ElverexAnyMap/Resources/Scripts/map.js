// Called by the app as invokeFunction('name', 'p1', ...): runs the page function of that name
// with the parameters and reports the call back through the app's jsBridge.
function invokeFunction(name) {
    var parameters = Array.prototype.slice.call(arguments, 1);
    if (typeof window[name] === 'function') {
        window[name].apply(window, parameters);
    }
    jsBridge.invokeAction(name);
}
