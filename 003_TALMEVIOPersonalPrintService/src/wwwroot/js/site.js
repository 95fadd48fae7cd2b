// Page functions called by the Blazor components through IJSRuntime, and by App's restart button.

function byId(id) {
    return document.getElementById(id);
}

function setShown(id, shown) {
    var e = byId(id);
    if (e) {
        e.style.display = shown ? '' : 'none';
    }
}

// Reconnect view: "Restart" reconnects the circuit, or reloads the page once the service answers again.
async function restartService() {
    var button = byId('restart-button');
    if (button) {
        button.disabled = true;
    }
    setShown('restart-spinner', true);
    setShown('restart-message-success', false);
    setShown('restart-message-error', false);

    var ok = false;
    try {
        ok = await Blazor.reconnect();
    } catch (e) {
        ok = false;
    }
    if (!ok) {
        try {
            var response = await fetch(window.location.href, { method: 'HEAD', cache: 'no-store' });
            ok = response.status < 500;
        } catch (e) {
            ok = false;
        }
        if (ok) {
            window.location.reload();
        }
    }

    setShown('restart-spinner', false);
    setShown(ok ? 'restart-message-success' : 'restart-message-error', true);
    if (button) {
        button.disabled = false;
    }
}

// Loading overlay
function displayLoading() {
    var overlay = byId('loading-overlay');
    if (!overlay) {
        overlay = document.createElement('div');
        overlay.id = 'loading-overlay';
        overlay.className = 'loading-overlay';
        overlay.innerHTML = '<span class="spinner-border" role="status"></span>';
        document.body.appendChild(overlay);
    }
    overlay.classList.add('show');
}

function closeLoading() {
    var overlay = byId('loading-overlay');
    if (overlay) {
        overlay.classList.remove('show');
    }
}

// Modal dialogs (ConfirmationModalDialog and the other dialog containers, found by their DialogId)
function displayModalDialog(id) {
    var dialog = byId(id);
    if (dialog) {
        dialog.classList.add('show');
    }
}

function closeModalDialog(id) {
    var dialog = byId(id);
    if (dialog) {
        dialog.classList.remove('show');
    }
}

// Error overlay (Shared/ErrorOverlay, rendered by _Host): the values arrive HTML-encoded.
function launchErrorWindow(error) {
    var overlay = byId('error-overlay');
    var details = error.exception
        ? error.exception.name + ': ' + error.exception.message + '\n' + (error.exception.stack || '')
        : '';
    details += '\n\n' + error.app + '\n' + error.os;
    byId('error-overlay-title').innerHTML = error.title;
    byId('error-overlay-message').innerHTML = error.description;
    byId('error-overlay-details').innerHTML = details;
    byId('error-overlay-btn-ok').onclick = function () {
        overlay.classList.remove('show');
    };
    overlay.classList.add('show');
}

// Fading the document
function fadeOut(helper) {
    document.body.classList.add('faded');
    setTimeout(function () {
        helper.invokeMethodAsync('InvokeAsync');
    }, 300);
}

function fadeIn() {
    document.body.classList.remove('faded');
}

function focusAndSelectElement(element) {
    if (element) {
        element.focus();
        if (element.select) {
            element.select();
        }
    }
}

function addClass(elementId, classToAdd) {
    var e = byId(elementId);
    if (!e) {
        return false;
    }
    e.classList.add(classToAdd);
    return true;
}

function removeClass(elementId, classToRemove) {
    var e = byId(elementId);
    if (!e) {
        return false;
    }
    e.classList.remove(classToRemove);
    return true;
}

function scrollToBottom(elementId) {
    var e = byId(elementId);
    if (e) {
        e.scrollTop = e.scrollHeight;
    }
    return '';
}

function getClientWidthHeight(elementId) {
    var e = byId(elementId);
    return e ? [e.clientWidth, e.clientHeight] : [0, 0];
}

function getNaturalWidthHeight(elementId) {
    var e = byId(elementId);
    return e ? [e.naturalWidth, e.naturalHeight] : [0, 0];
}

function setHtmlLang(lang) {
    document.documentElement.lang = lang;
}

async function copyToClipboard(text) {
    try {
        await navigator.clipboard.writeText(text);
        return true;
    } catch (e) {
        var area = document.createElement('textarea');
        area.value = text;
        document.body.appendChild(area);
        area.select();
        var ok = document.execCommand('copy');
        document.body.removeChild(area);
        return ok;
    }
}

// Saves the configuration text as a download named like the target file.
function saveConfigDialog(path, json) {
    var link = document.createElement('a');
    link.href = URL.createObjectURL(new Blob([json], { type: 'application/json' }));
    link.download = path.split(/[\\/]/).pop();
    document.body.appendChild(link);
    link.click();
    document.body.removeChild(link);
    URL.revokeObjectURL(link.href);
    return true;
}

// Window controls of the title bars: in a browser window, maximize toggles full screen and close closes it.
function initializeWindowControls() {
    document.querySelectorAll('.btn-minimize-window').forEach(function (b) {
        b.onclick = function () {
            if (document.fullscreenElement) {
                document.exitFullscreen();
            }
            window.blur();
        };
    });
    document.querySelectorAll('.btn-maximize-restore-window').forEach(function (b) {
        b.onclick = function () {
            if (document.fullscreenElement) {
                document.exitFullscreen();
            } else {
                document.documentElement.requestFullscreen();
            }
        };
    });
    document.querySelectorAll('.btn-close-window').forEach(function (b) {
        b.onclick = function () {
            window.close();
        };
    });
}

function raiseWindow() {
    window.focus();
    return true;
}

// Calls the .NET method once a click lands outside the element.
function bindClickAway(elementId, dotNetRef, methodName) {
    document.addEventListener('click', function (event) {
        var e = byId(elementId);
        if (e && !e.contains(event.target)) {
            dotNetRef.invokeMethodAsync(methodName);
        }
    });
}

// Page tour: the pages set their steps, the sidebar's "Tour" link (#run-tour-header) runs them.
var pageTourSteps = [];

function setupPageTour(steps) {
    pageTourSteps = steps || [];
}

function showTourStep(index) {
    var old = byId('page-tour-popover');
    if (old) {
        old.remove();
    }
    document.querySelectorAll('.page-tour-target').forEach(function (e) {
        e.classList.remove('page-tour-target');
    });
    var steps = pageTourSteps.filter(function (s) {
        return document.querySelector(s.element);
    });
    if (index >= steps.length) {
        return;
    }
    var step = steps[index];
    var target = document.querySelector(step.element);
    target.classList.add('page-tour-target');
    target.scrollIntoView({ block: 'nearest' });

    var popover = document.createElement('div');
    popover.id = 'page-tour-popover';
    popover.className = 'page-tour-popover';
    var title = document.createElement('div');
    title.className = 'page-tour-title';
    title.textContent = step.popover ? step.popover.title : '';
    var description = document.createElement('div');
    description.textContent = step.popover ? step.popover.description : '';
    var next = document.createElement('button');
    next.type = 'button';
    next.className = 'btn btn-light';
    next.textContent = index + 1 < steps.length ? 'Next' : 'Done';
    next.onclick = function () {
        showTourStep(index + 1);
    };
    popover.append(title, description, next);
    document.body.appendChild(popover);

    var rect = target.getBoundingClientRect();
    var position = step.popover && step.popover.position;
    if (position === 'left') {
        popover.style.left = Math.max(0, rect.left - popover.offsetWidth - 8) + 'px';
        popover.style.top = rect.top + 'px';
    } else if (position === 'right') {
        popover.style.left = (rect.right + 8) + 'px';
        popover.style.top = rect.top + 'px';
    } else if (position === 'top') {
        popover.style.left = rect.left + 'px';
        popover.style.top = Math.max(0, rect.top - popover.offsetHeight - 8) + 'px';
    } else {
        popover.style.left = rect.left + 'px';
        popover.style.top = (rect.bottom + 8) + 'px';
    }
}

document.addEventListener('click', function (event) {
    if (event.target.closest && event.target.closest('#run-tour-header')) {
        showTourStep(0);
    }
});
