/* Shared by the client's pages: the functions the C# calls with InvokeScript, and helpers that
   hand a value to the C# through a hidden button's attribute and a click on it. ES5 only: the
   pages also run in IE's WebBrowser control. */
function byId(id) { return document.getElementById(id); }

/* The client reads and sets fields through their value attribute (GetAttribute/SetAttribute), so
   each input's and select's value attribute is kept equal to what it shows, both ways. Page
   scripts set a field with setValue. */
function setValue(el, value) {
    el.value = value;
    el.setAttribute('value', el.value);
}

function keepValue(e) {
    var el = e.target;
    if ((el.tagName == 'INPUT' || el.tagName == 'SELECT') && el.getAttribute('value') !== el.value) el.setAttribute('value', el.value);
}

document.addEventListener('input', keepValue, true);
document.addEventListener('change', keepValue, true);
document.addEventListener('DOMContentLoaded', function () {
    var fields = document.querySelectorAll('input, select');
    for (var i = 0; i < fields.length; i++) keepValue({ target: fields[i] });
    new MutationObserver(function (records) {
        for (var i = 0; i < records.length; i++) {
            var el = records[i].target;
            if (el.value !== el.getAttribute('value')) el.value = el.getAttribute('value');
        }
    }).observe(document.body, { attributes: true, attributeFilter: ['value'], subtree: true });
});

function setHtml(selector, html) {
    var el = document.querySelector(selector);
    if (el) el.innerHTML = html;
}

function appendHtml(selector, html) {
    var el = document.querySelector(selector);
    if (el) el.insertAdjacentHTML('beforeend', html);
}

function showMsg(text) {
    byId('msg').innerHTML = '';
    byId('msg').appendChild(document.createTextNode(text));
}

function escapeHtml(text) {
    return String(text == null ? '' : text).replace(/&/g, '&amp;').replace(/</g, '&lt;')
        .replace(/>/g, '&gt;').replace(/"/g, '&quot;');
}

/* A char from the C# arrives as its code in IE, as a one-letter string elsewhere. */
function charOf(c) { return typeof c == 'number' ? String.fromCharCode(c) : String(c); }

/* Sets the button's attribute (or its value) and clicks it, so the client's handler reads it. */
function send(buttonId, attr, value) {
    var bt = byId(buttonId);
    if (attr == 'value') bt.value = value;
    else bt.setAttribute(attr, value);
    bt.click();
}

function rowOf(el) {
    while (el && el.tagName != 'TR') el = el.parentNode;
    return el;
}

/* Calls handler(target, row) for each click inside the element. */
function onClick(id, handler) {
    byId(id).onclick = function (e) {
        var target = (e || window.event).target || window.event.srcElement;
        handler(target, rowOf(target));
    };
}

/* Replaces the cells of the row with this id, adding the row to the body when it is missing. */
function putRow(bodyId, rowId, cellsHtml) {
    var row = byId(rowId);
    if (!row) {
        row = document.createElement('tr');
        row.id = rowId;
        byId(bodyId).appendChild(row);
    }
    row.innerHTML = cellsHtml;
    return row;
}

function removeRow(rowId) {
    var row = byId(rowId);
    if (row) row.parentNode.removeChild(row);
}

function fillBrokerOnClick(tableId, prefix) {
    onClick(tableId, function (target, row) {
        if (!row || row.parentNode.tagName != 'TBODY') return;
        var fields = ['broker_name', 'broker_id', 'td_addr', 'md_addr'];
        for (var i = 0; i < fields.length; i++) setValue(byId(prefix + fields[i]), row.cells[i].textContent);
    });
}
