#!/usr/bin/env python3
"""Stand-in for the micro-service registry that the Web API's WapRegisterService (api/Common/WapRegisterService,
setting WapRegisterUrl) registers the program's shops with. It registers nothing anywhere: it records each
registration so a run can be read.

  POST <any path>, JSON {"shops": [{"shop_id", "shop_name"}, ...]}
      -> {"code":"0","message":"ok"} and one line appended to the log (JSON: time, path, shops);
         a body that is not JSON or has no "shops" list -> {"code":"1","message":<reason>}, nothing recorded.
  GET  <any path>  -> JSON list of the recorded registrations, oldest first.

Settings (environment): WAPREGISTRY_PORT (8096), WAPREGISTRY_LOG (logs/registered.log beside this file).
"""
import json
import os
import threading
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
PORT = int(os.environ.get("WAPREGISTRY_PORT", "8096"))
LOG = os.environ.get("WAPREGISTRY_LOG", os.path.join(HERE, "logs", "registered.log"))
LOCK = threading.Lock()


class Handler(BaseHTTPRequestHandler):
    def reply(self, body):
        data = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        raw = self.rfile.read(length) if length > 0 else b""
        try:
            req = json.loads(raw.decode("utf-8-sig"))
            if not isinstance(req, dict) or not isinstance(req.get("shops"), list):
                raise ValueError("no shops list")
        except ValueError as ex:
            self.reply({"code": "1", "message": "bad request: %s" % ex})
            return
        entry = {"time": datetime.now().strftime("%Y-%m-%d %H:%M:%S"), "path": self.path, "shops": req["shops"]}
        with LOCK, open(LOG, "a", encoding="utf-8") as f:
            f.write(json.dumps(entry, ensure_ascii=False) + "\n")
        self.reply({"code": "0", "message": "ok"})

    def do_GET(self):
        entries = []
        if os.path.exists(LOG):
            with LOCK, open(LOG, encoding="utf-8") as f:
                entries = [json.loads(line) for line in f if line.strip()]
        self.reply(entries)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
