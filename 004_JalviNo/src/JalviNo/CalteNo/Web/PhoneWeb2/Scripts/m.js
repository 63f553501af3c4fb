// 手机页面共用脚本：把一个容器里有 name 的字段以 JSON POST 给它 data-api 所写的 Web API（api/{controller}/{action}），
// 把回答显示在 id_out 表格里；有 data-api 的下拉框从那个查询（回答 id、name）取选项。
var M = {
    root: '/',

    fields: function (box) {
        var o = {}, els = box.querySelectorAll('[name]');
        var today = new Date().toISOString().substring(0, 10);
        for (var i = 0; i < els.length; i++) {
            // 日期、月份空着时为今天、本月；文字框空着时送空字符串，其他空字段不送
            if (els[i].value === '' && els[i].type === 'date') { els[i].value = today; }
            if (els[i].value === '' && els[i].type === 'month') { els[i].value = today.substring(0, 7); }
            if (els[i].value !== '' || els[i].type === 'text') { o[els[i].name] = els[i].value; }
        }
        if (box.hasAttribute('data-report')) {
            // 报表查询：分页与合计快照的表格标识
            o.rows = 100; o.page = 1; o.gridFlag = box.getAttribute('data-api');
        }
        return o;
    },

    post: function (action, body, done) {
        var x = new XMLHttpRequest();
        x.open('POST', M.root + 'api/' + action, true);
        x.setRequestHeader('Content-Type', 'application/json');
        x.onload = function () {
            var r;
            try { r = JSON.parse(x.responseText); } catch (e) { r = { success: false, message: x.status + ' ' + x.statusText }; }
            done(r);
        };
        x.send(JSON.stringify(body));
    },

    rows: function (r) {
        var d = r.rows || r.data || [];
        return d instanceof Array ? d : [d];
    },

    table: function (el, rows, onRow) {
        el.innerHTML = '';
        if (!rows.length) { return; }
        var keys = Object.keys(rows[0]), tr = el.insertRow(-1);
        keys.forEach(function (k) { tr.insertCell(-1).textContent = k; });
        rows.forEach(function (row) {
            var r = el.insertRow(-1);
            keys.forEach(function (k) { var v = row[k]; r.insertCell(-1).textContent = v !== null && typeof v === 'object' ? JSON.stringify(v) : (v === null ? '' : v); });
            if (onRow) { r.onclick = function () { onRow(row); }; }
        });
    },

    run: function (id, onRow) {
        var box = document.getElementById(id), out = document.getElementById(id + '_out');
        var api = box.getAttribute('data-api'), body = M.fields(box);
        var show = function (r) {
            M.table(out, r.success === false ? [{ message: r.message }] : M.rows(r), onRow);
            if (r.footer && r.footer.length) { M.table(document.getElementById(id + '_sum') || out, r.footer); }
        };
        if (box.hasAttribute('data-report')) {
            M.post(api.replace(/Query$/, 'CreateReportSum'), body, function () { M.post(api, body, show); });
        } else {
            M.post(api, body, show);
        }
    },

    picks: function () {
        var sels = document.querySelectorAll('select[data-api]');
        Array.prototype.forEach.call(sels, function (sel) {
            M.post(sel.getAttribute('data-api'), JSON.parse(sel.getAttribute('data-body') || '{}'), function (r) {
                M.rows(r).forEach(function (o) { sel.add(new Option(o.id + ' ' + o.name, o.id)); });
            });
        });
    },

    // 开单：在所选分店查商品（s），点一行看它在该分店的销售与库存（i）
    find: function (s, i) {
        M.run(s, function (row) {
            var box = document.getElementById(i), branch = document.querySelector('#' + s + ' [name=branchNo]');
            box.querySelector('[name=item_no]').value = row.item_no;
            box.querySelector('[name=branch_no]').value = branch ? branch.value : '';
            M.run(i);
        });
    }
};
